// Stand-in for the leaderboards service: scores go to the adapters named (GCLeaderboardsAdapter,
// GameCenterLeaderboardsAdapter, GooglePlayGamesLeaderboardsAdapter), each answering on the next
// frame with success or failure. The level leaderboards are the friends' data loaded from the
// game's cloud by the GC adapter; that cloud is not there, so none is ever loaded and lookups find
// nothing.
using System;
using System.Collections.Generic;

public static class LeaderboardsManager {
	static Dictionary<string, LeaderboardsAdapter> s_adapters;
	static readonly Dictionary<string, List<LevelUserScorePair>> s_level_leaderboards = new Dictionary<string, List<LevelUserScorePair>>();

	public static event Action<string> s_data_loaded_event;
	public static event Action<string, string> s_post_fail_event;
	public static event Action<string> s_post_success_event;

	/// <summary>The level ids whose leaderboards are loaded.</summary>
	public static List<string> loaded_level_ids { get { return new List<string>(s_level_leaderboards.Keys); } }

	public static void initialize() {
		if (s_adapters != null) { return; }
		s_adapters = new Dictionary<string, LeaderboardsAdapter>();
		foreach (LeaderboardsAdapter adapter in new LeaderboardsAdapter[] { new GCLeaderboardsAdapter(), new GameCenterLeaderboardsAdapter(), new GooglePlayGamesLeaderboardsAdapter() }) {
			s_adapters[adapter.Name] = adapter;
		}
	}

	public static void post_score(Dictionary<string, int> scores, List<string> adapter_names) {
		initialize();
		foreach (string name in adapter_names) {
			ServiceRunner.next_frame(() => {
				LeaderboardsAdapter adapter;
				string reason = s_adapters.TryGetValue(name, out adapter) ? adapter.unavailable_reason() : "no such leaderboards adapter.";
				if (reason == null) { s_post_success_event?.Invoke(name); }
				else { s_post_fail_event?.Invoke(name, reason); }
			});
		}
	}

	public static void show_leaderboards(string adapter_name) {
		initialize();
		LeaderboardsAdapter adapter;
		if (s_adapters.TryGetValue(adapter_name, out adapter)) { adapter.show(); }
	}

	public static List<LevelUserScorePair> get_level_leaderboard(string level_id) {
		List<LevelUserScorePair> leaderboard;
		return s_level_leaderboards.TryGetValue(level_id, out leaderboard) ? leaderboard : new List<LevelUserScorePair>();
	}

	/// <summary>The number of loaded level leaderboards the user has a score on.</summary>
	public static int get_user_num_levels_completed(string user_id) {
		int count = 0;
		foreach (var leaderboard in s_level_leaderboards.Values) {
			if (leaderboard.Exists(entry => entry.ID == user_id)) { ++count; }
		}
		return count;
	}
}
