// Stand-in for the network time service: the "network" date is the machine's clock (UTC), taken
// when update_network_date is called and carried forward by the engine's real-time clock.
using System;
using UnityEngine;

public static class NetworkTime {
	static DateTime s_confirmed_date;
	static float s_confirmed_at;
	static bool s_confirmed;

	/// <summary>The last date read plus the real time since; the machine's clock before the first read.</summary>
	public static DateTime LastConfirmedDate {
		get {
			if (!s_confirmed) { return DateTime.UtcNow; }
			return s_confirmed_date.AddSeconds(Time.realtimeSinceStartup - s_confirmed_at);
		}
	}

	public static void initialize() { s_confirmed = false; }

	public static void update_network_date() {
		s_confirmed_date = DateTime.UtcNow;
		s_confirmed_at = Time.realtimeSinceStartup;
		s_confirmed = true;
	}
}
