/*
 * Confirms leaving a level. Quitting dismisses the popup, reports the level as abandoned to
 * LevelManager and shows the map screen. Backing out only dismisses.
 */
using UnityEngine;

public class PopupQuitLevel : PopupBase
{
	#region Serialized
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	#endregion

	#region Properties
	#endregion

	#region Public
	public void on_quit_click()
	{
		dismiss();
		quit_level();
	}

	public override bool navigate_backwards()
	{
		// When the base refuses back navigation, the popup stays open and false is returned.
		if (!base.navigate_backwards())
			return false;

		dismiss();
		return true;
	}
	#endregion






	private void quit_level()
	{
		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelAbandoned);
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}
}
