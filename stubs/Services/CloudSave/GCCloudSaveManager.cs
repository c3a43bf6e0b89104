// Stand-in for the cloud save service of the game's own cloud: the header (each save type's saved
// states, by id) and the loading of a saved state. The cloud holds no save for anyone and no address
// is called: a header loads empty on the next frame, and loading a state fails on the next frame.
using System;
using System.Collections.Generic;

public static class GCCloudSaveManager {
	const string NO_SAVE = "The cloud holds no such save.";

	public static event Action<string> OnHeaderInfoLoadFailedEvent;
	public static event Action<string> OnSaveStateLoadFailedEvent;

	public static Dictionary<string, List<int>> header { get; } = new Dictionary<string, List<int>>();

	public static void load_save_state(string user_id, List<string> secondary_ids, string save_type, int id) {
		ServiceRunner.next_frame(() => { OnSaveStateLoadFailedEvent?.Invoke(NO_SAVE); });
	}

	/// <summary>Asks the cloud for the user's header (as the game's cloud save does after a login): it loads, empty.</summary>
	internal static void load_header(string user_id, Action loaded) {
		ServiceRunner.next_frame(loaded);
	}
}
