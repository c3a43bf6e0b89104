// Stand-in for the Game Center wrapper. This device has no Game Center: not logged in, and a login
// fails on the next frame unless a test's own call (make_login_succeed_for_test) lets it succeed.
using System;

public static class GCGameCenterManager {
	static bool s_login_available;

	public static event Action on_login_complete_event;
	public static event Action on_login_failed_event;

	public static bool IsLoggedIn { get; private set; }

	/// <summary>For tests: from now on a login succeeds.</summary>
	public static void make_login_succeed_for_test() { s_login_available = true; }

	public static void initialize(bool auto_login) {
		if (auto_login) { login(); }
	}

	public static void login() {
		ServiceRunner.next_frame(() => {
			IsLoggedIn = IsLoggedIn || s_login_available;
			if (IsLoggedIn) { on_login_complete_event?.Invoke(); }
			else { on_login_failed_event?.Invoke(); }
		});
	}
}
