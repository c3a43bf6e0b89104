// Stand-in for the Game Center leaderboards adapter: it takes scores only when Game Center is
// logged in (which on this device only a test's own call allows).
internal sealed class GameCenterLeaderboardsAdapter : LeaderboardsAdapter {
	internal override string unavailable_reason() { return GCGameCenterManager.IsLoggedIn ? null : "not logged in to Game Center."; }
}
