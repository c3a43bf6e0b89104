// Stand-in for the game's cloud data service (the friends' shared data that fills the friends'
// leaderboards). initialize keeps the device id the requests are signed with; the cloud server is
// not there, so loading and clearing data reach nothing and no data ever arrives.
using System.Collections.Generic;
using UnityEngine;

public static class GCCloudDataHandler {
	static string s_device_id;

	public static void initialize(string device_id) { s_device_id = device_id; }

	public static void load_data(string user_id, List<string> secondary_ids, List<string> friend_ids) {
		Debug.Log("Cloud data: the server can not be reached, no friends' data for " + user_id);
	}

	public static void clear_user_data(List<string> user_ids) {
		Debug.Log("Cloud data: the server can not be reached, nothing cleared");
	}
}
