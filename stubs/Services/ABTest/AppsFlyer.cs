// Stand-in for the AppsFlyer attribution SDK. No server: the SDK keeps the user id and queues the
// tracked events on the device; nothing is sent.
using System.Collections.Generic;

public static class AppsFlyer {
	static readonly List<string> s_queued_events = new List<string>();
	static string s_customer_user_id;
	static int s_player_level;

	public static void initialize(string customer_user_id) { s_customer_user_id = customer_user_id; }

	public static void track_event(string event_name) { s_queued_events.Add(event_name); }

	public static void track_player_level(int level) {
		s_player_level = level;
		s_queued_events.Add("PlayerLevel" + level);
	}
}
