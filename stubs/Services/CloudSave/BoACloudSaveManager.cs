// Stand-in for the game's cloud save link (posting the save under the Facebook user, loading it
// back after a login). The cloud save server is not there: after a Facebook login the header load
// fails (GCCloudSaveManager reports it), so no save is ever loaded and on_load_complete_event is
// never raised; a post needs a logged-in user and reaches nothing, so nothing is ever posted.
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
			GCCloudSaveManager.load_header(GCFacebookManager.Instance.CurrentUser.Id);
		};
	}

	public static void post() {
		if (!GCFacebookManager.Instance.IsLoggedIn) { return; }
		UnityEngine.Debug.Log("Cloud save: the server can not be reached, the save stays on the device");
	}
}
