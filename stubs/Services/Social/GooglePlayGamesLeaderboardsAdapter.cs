// Stand-in for the Google Play Games leaderboards adapter: it takes scores only when Google Play
// Games is logged in (which on this device only a test's own call allows).
internal sealed class GooglePlayGamesLeaderboardsAdapter : LeaderboardsAdapter {
	internal override string unavailable_reason() { return GCGooglePlayGamesManager.Instance.IsLoggedIn ? null : "not logged in to Google Play Games."; }
}
