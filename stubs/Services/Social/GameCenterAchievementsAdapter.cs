// Stand-in for the Game Center achievements adapter. Resetting the player's achievements needs
// Game Center logged in (which on this device only a test's own call allows).
using UnityEngine;

public static class GameCenterAchievementsAdapter {
	public static void DEBUG_reset_all_achievements() {
		Debug.Log(GCGameCenterManager.IsLoggedIn ? "Game Center: achievements reset" : "Game Center: not logged in, achievements not reset");
	}
}
