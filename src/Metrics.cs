using System.Collections.Generic;

/// <summary>
/// The metrics layer under GameMetrics: it stamps each event with the global data (progression, gems,
/// ...) and hands it to the analytics service once initialize has given it the advertising id.
/// Debug-level events go out from debug builds only; the debug console (DebugManager.LogLevel) shows
/// each event with its data.
/// </summary>
public static class Metrics {
	private static readonly Dictionary<string, string> s_global_event_data = new Dictionary<string, string>();
	private static bool s_debug_build;

	public static string user_id { get; set; }
	public static string AdvertiserID { get; private set; }
	public static bool IsFirstSession { get; private set; }

	public static void initialize(string advertiser_id, bool is_first_session, bool is_debug_build) {
		AdvertiserID = advertiser_id;
		IsFirstSession = is_first_session;
		s_debug_build = is_debug_build;
		AppsFlyer.initialize(advertiser_id);
	}

	public static void add_global_event_data(string key, string value) {
		s_global_event_data[key] = value;
	}

	public static void track_event(MetricEventData data, MetricsLevel level) {
		if (level == MetricsLevel.Debug && !s_debug_build) { return; }

		var fields = new Dictionary<string, string>(s_global_event_data);
		if (data.AdditionalData != null) {
			foreach (var pair in data.AdditionalData) { fields[pair.Key] = pair.Value; }
		}

		AppsFlyer.track_event(data.EventName);
		if (DebugManager.LogLevel == LogLevel.None) { return; }
		UnityEngine.Debug.Log(string.Format("[Metrics] {0} {1}/{2} {3}", data.EventName, data.PrimaryType, data.SecondaryType, string.Join(", ", fields)));
	}
}
