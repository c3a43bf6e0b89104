using UnityEngine;

/// <summary>
/// Points at the free gems (offer wall) button the first time it appears on the map.
/// </summary>
public class TutorialTapjoy : TutorialBase
{
	public static void register()
	{
		ScreenMap.on_button_refresh_event -= on_button_refresh_listener;
		ScreenMap.on_button_refresh_event += on_button_refresh_listener;
	}

	private static void on_button_refresh_listener()
	{
		if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMap>())
		{
			return;
		}

		Transform target = MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().TransformTapjoy;

		if (target.gameObject.activeInHierarchy)
		{
			show<TutorialTapjoy>(target);
		}
	}
}
