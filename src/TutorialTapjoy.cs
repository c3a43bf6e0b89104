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
		show_at_map_button<TutorialTapjoy>(map => map.TransformTapjoy);
	}
}
