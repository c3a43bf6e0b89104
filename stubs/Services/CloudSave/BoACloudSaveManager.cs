// Stand-in for the game's cloud save link (posting the save under the Facebook user, loading it
// back after a login). The cloud holds no save yet for the player: after a Facebook login the
// header loads empty and the load completes with nothing in it (the progression index unchanged);
// a post needs a logged-in user and is not kept, so the save stays on the device.
using System;

public static class BoACloudSaveManager {
	static bool s_setup;

	public static event Action<bool> on_load_complete_event;

	/// <summary>The Facebook id of the last save posted; none was.</summary>
	public static string LastPostedFacebookId { get; private set; }

	public static void setup() {
		if (s_setup) { return; }
		s_setup = true;
		GCFacebookManager.on_login_complete_event += () => {
			GCCloudSaveManager.load_header(GCFacebookManager.Instance.CurrentUser.Id, () => { on_load_complete_event?.Invoke(false); });
		};
	}

	public static void post() {
		if (!GCFacebookManager.Instance.IsLoggedIn) { return; }
		UnityEngine.Debug.Log("Cloud save: the cloud keeps no save, the save stays on the device");
	}
}
