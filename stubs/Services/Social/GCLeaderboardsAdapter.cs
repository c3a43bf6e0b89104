// Stand-in for the leaderboards adapter of the game's own cloud (Facebook friends' level scores).
// The cloud server is not there, so it never takes scores and loads no friends' data.
internal sealed class GCLeaderboardsAdapter : LeaderboardsAdapter {
	internal override string unavailable_reason() {
		if (!GCFacebookManager.Instance.IsLoggedIn) { return "not logged in to Facebook."; }
		return "the cloud server can not be reached.";
	}
}
