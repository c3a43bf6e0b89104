/// <summary>
/// Points at the daily gift button the first time it appears on the map.
/// </summary>
public class TutorialDailyGift : TutorialBase
{
	public static void register()
	{
		ScreenMap.on_button_refresh_event -= on_button_refresh_listener;
		ScreenMap.on_button_refresh_event += on_button_refresh_listener;
	}

	private static void on_button_refresh_listener()
	{
		show_at_map_button<TutorialDailyGift>(map => map.TransformDailyGift);
	}
}
