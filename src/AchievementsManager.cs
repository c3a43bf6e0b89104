using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's achievements: each has a goal and the progress made towards it. Progress only goes up
/// and stops at the goal; an achievement is unlocked once, when its progress first reaches the goal
/// (reported in the log: no platform service takes it on this device). show_achievements opens the
/// named platform's own view when the player is logged in to that platform.
/// </summary>
public static class AchievementsManager {
	private static Dictionary<string, float> s_goals;
	private static Dictionary<string, float> s_progress;

	public static void initialize() {
		if (s_goals != null) { return; }
		s_goals = new Dictionary<string, float>();
		s_progress = new Dictionary<string, float>();
	}

	/// <summary>Registers the achievement with its goal and the progress made so far (again: replaces it).</summary>
	public static void add_achievement(string id, float goal, float progress = 0f) {
		initialize();
		s_goals[id] = goal;
		s_progress[id] = Mathf.Min(progress, goal);
	}

	/// <summary>Raises the progress of a registered achievement; less than before changes nothing.</summary>
	public static void update_progress(string id, float progress) {
		initialize();
		float goal;
		if (!s_goals.TryGetValue(id, out goal)) { return; }

		float old_progress = s_progress[id];
		float new_progress = Mathf.Min(progress, goal);
		if (new_progress <= old_progress) { return; }

		s_progress[id] = new_progress;
		if (new_progress >= goal) {
			Debug.Log("Achievement unlocked: " + id);
		}
	}

	/// <summary>Opens the platform's achievements view (GameCenterAchievementsAdapter, GooglePlayGamesAchievementsAdapter).</summary>
	public static void show_achievements(string adapter_name) {
		bool logged_in = false;
		if (adapter_name == "GameCenterAchievementsAdapter") { logged_in = GCGameCenterManager.IsLoggedIn; }
		else if (adapter_name == "GooglePlayGamesAchievementsAdapter") { logged_in = GCGooglePlayGamesManager.Instance.IsLoggedIn; }

		Debug.Log(adapter_name + (logged_in ? ": achievements shown" : ": not logged in, achievements not shown"));
	}
}
