using UnityEngine;

/// <summary>
/// Results of a level lost: try it again from the level's ready popup (lives permitting), or go
/// back to the map.
/// </summary>
public class PopupLevelFailed : PopupBase
{
	[SerializeField] private UILabel m_label_title;

	public void on_retry_click()
	{
		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;

		dismiss();

		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelRetry);
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();

		// As on the map, a level needs a life; without one the lives popup shows instead.
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.Lives, 1))
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>().show();
			return;
		}

		MonoBehaviourSingleton<LevelManager>.Instance.prep_level(level_definition);
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
	}

	public void on_quit_click()
	{
		dismiss();

		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelFailed);
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}

	public override bool navigate_backwards()
	{
		if (!base.navigate_backwards())
		{
			return false;
		}

		on_quit_click();
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;

		if (level_definition == null)
		{
			dismiss();
			return;
		}

		m_label_title.text = level_definition.DisplayName;
	}
}
