/*
 * A timed popup shown through a static Pending flag once no popup or tutorial is active. Unlike
 * the unlock-complete popup, it needs no particular screen.
 */
using UnityEngine;

public class PopupVideoNotReady : PopupTimed
{
	public static bool Pending
	{
		get;
		set;
	}
	
	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}
		
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoNotReady>().show();
		Pending = false;
		return true;
	}
}
