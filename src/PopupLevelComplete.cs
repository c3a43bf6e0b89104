/*
 * Fills in the results of the won level when the popup shows, and sends the Next button and the
 * back action down one path that leaves the level and opens the map.
 */
using UnityEngine;

/// <summary>
/// Results of a level won: its name, score and the score tier reached. Next leaves the level for
/// the map.
/// </summary>
public class PopupLevelComplete : PopupBase
{
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel m_label_score;
	[SerializeField] private WidgetScoreTier m_widget_score_tier;

	public void on_next_click()
	{
		dismiss();

		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelComplete);
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}

	public override bool navigate_backwards()
	{
		// If the base refuses the back step, the popup stays; otherwise back acts as Next.
		if (!base.navigate_backwards())
		{
			return false;
		}

		on_next_click();
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		LevelBase level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel;

		// With no current level there is nothing to show, so the popup closes at once.
		if (level == null)
		{
			dismiss();
			return;
		}

		int score = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore);
		m_label_title.text = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName;
		// N0 groups thousands with no decimals: 12345 shows as 12,345 in an English culture.
		m_label_score.text = score.ToString("N0");
		m_widget_score_tier.populate(level.ScoreDefinition.get_score_tier(score));
	}
}
