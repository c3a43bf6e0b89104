using UnityEngine;

/// <summary>
/// The victory banner after the level celebration, with the score; it closes itself and leads to
/// the level's results.
/// </summary>
public class PopupLevelWon : PopupTimed
{
	[SerializeField] private UILabel m_label_score;

	protected override void on_show_start()
	{
		base.on_show_start();

		m_label_score.text = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore).ToString("N0");
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelComplete>().show();
	}
}
