// Stand-in for the push-notifications plugin: the reward data ("Type:Amount") of a push the player
// opened the game from. No push service reaches this device, so there is none until one arrives.
public static class GCPushNotifications {
	public static string push_notification_reward_information { get; private set; }

	public static void clear_reward_information() { push_notification_reward_information = null; }
}
