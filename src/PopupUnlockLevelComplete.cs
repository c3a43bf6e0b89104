/*
 * Shows the unlock-complete popup once its static Pending flag is set, no popup or tutorial is
 * active, and the map screen is showing. The flag clears only when the popup actually shows.
 */
using UnityEngine;

public class PopupUnlockLevelComplete : PopupBase
{
	public static bool Pending
	{
		get;
		set;
	}
	
	/// <summary>
	/// Returns true only when the popup was shown. If any check fails, Pending stays set, so a
	/// later call can try again.
	/// </summary>
	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}

		if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMap>())
		{
			return false;
		}

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupUnlockLevelComplete>().show();
		Pending = false;
		return true;
	}
}
