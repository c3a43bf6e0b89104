// Stand-in for the Google Play Games wrapper. This device has no Google Play Games: not logged in,
// and a login fails on the next frame unless a test's own call (make_login_succeed_for_test) lets
// it succeed; logout is immediate.
using System;

public class GCGooglePlayGamesManager {
	static GCGooglePlayGamesManager s_instance;
	bool m_login_available;
	bool m_debug_log;

	public static event Action on_login_complete_event;
	public static event Action on_login_failed_event;

	public static GCGooglePlayGamesManager Instance {
		get {
			if (s_instance == null) { s_instance = new GCGooglePlayGamesManager(); }
			return s_instance;
		}
	}

	public bool IsLoggedIn { get; private set; }

	/// <summary>For tests: from now on a login succeeds.</summary>
	public void make_login_succeed_for_test() { m_login_available = true; }

	public void initialize(bool auto_login, bool use_saved_games, bool debug_log) {
		m_debug_log = debug_log;
		if (auto_login) { login(); }
	}

	public void login() {
		ServiceRunner.next_frame(() => {
			IsLoggedIn = IsLoggedIn || m_login_available;
			if (m_debug_log) { UnityEngine.Debug.Log("Google Play Games login " + (IsLoggedIn ? "succeeded" : "failed: not available on this device")); }
			if (IsLoggedIn) { on_login_complete_event?.Invoke(); }
			else { on_login_failed_event?.Invoke(); }
		});
	}

	public void logout() { IsLoggedIn = false; }
}
