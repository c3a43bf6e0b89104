// Not a service API: the common part of the leaderboards stand-in's adapters (one per leaderboard
// service, known by its class name), which says whether the service takes scores now.
using UnityEngine;

internal abstract class LeaderboardsAdapter {
	internal string Name { get { return GetType().Name; } }

	/// <summary>Why the service can not take scores now, or null when it can.</summary>
	internal abstract string unavailable_reason();

	/// <summary>Opens the service's own leaderboard view (nothing is drawn here).</summary>
	internal void show() {
		string reason = unavailable_reason();
		Debug.Log(Name + (reason == null ? ": leaderboards shown" : ": " + reason));
	}
}
