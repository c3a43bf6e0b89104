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

		// Shown once this banner is off the popup stack, so the stack does not show it a second time.
		GameHelper.wait_to_call(MonoBehaviourSingleton<PopupManager>.Instance, () => MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelComplete>().show());
	}
}
