// Stand-in for the Facebook wrapper (login, friends, requests, invites, feed posts). Not logged in;
// Facebook can not be reached, so a login fails on the next frame, unless a test's own call
// (make_login_succeed_for_test) gives an account that logs in. A logged-in account has no friends
// and no requests (Facebook sends none), its requests to the friends the game picked complete, its
// feed posts go through, and its invites are cancelled (there is no invite dialog to pick friends
// in). Answers come on the next frame, as Facebook's do; logout is immediate.
using System;
using System.Collections.Generic;
using DalraTec.Facebook;

public class GCFacebookManager {
	static GCFacebookManager s_instance;
	GCFacebookFriend m_test_account;

	public static event Action<List<string>, string> on_app_invite_completed_event;
	public static event Action<string> on_app_invite_failed_event;
	public static event Action<List<string>, string> on_app_request_completed_event;
	public static event Action<GCFacebookFriend> on_current_user_updated_event;
	public static event Action on_friends_loaded_event;
	public static event Action on_login_complete_event;
	public static event Action<string> on_login_failed_event;
	public static event Action on_logout_complete_event;
	public static event Action<string> on_feed_post_failed_event;
	public static event Action on_feed_post_successful_event;

	public static GCFacebookManager Instance {
		get {
			if (s_instance == null) { s_instance = new GCFacebookManager(); }
			return s_instance;
		}
	}

	public bool IsInitialized { get; private set; }
	public bool IsLoggedIn { get; private set; }
	public GCFacebookFriend CurrentUser { get; private set; }
	public List<GCFacebookFriend> Friends { get; } = new List<GCFacebookFriend>();
	public bool FriendsLoaded { get; private set; }
	public List<string> FriendIds { get { return Friends.ConvertAll(f => f.Id); } }
	public List<GCFacebookRequest> Requests { get; } = new List<GCFacebookRequest>();

	/// <summary>For tests: from now on a login succeeds, as this account.</summary>
	public void make_login_succeed_for_test(string user_id, string full_name) { m_test_account = new GCFacebookFriend(user_id, full_name); }

	public void initialize(bool auto_login) {
		IsInitialized = true;
		if (auto_login) { login(); }
	}

	public void login() {
		ServiceRunner.next_frame(() => {
			if (IsLoggedIn) { on_login_complete_event?.Invoke(); return; }
			if (m_test_account == null) {
				on_login_failed_event?.Invoke("Facebook can not be reached.");
				return;
			}
			IsLoggedIn = true;
			CurrentUser = m_test_account;
			on_login_complete_event?.Invoke();
			on_current_user_updated_event?.Invoke(CurrentUser);
			FriendsLoaded = true;
			on_friends_loaded_event?.Invoke();
		});
	}

	public void logout() {
		IsLoggedIn = false;
		CurrentUser = null;
		Friends.Clear();
		FriendsLoaded = false;
		Requests.Clear();
		on_logout_complete_event?.Invoke();
	}

	public GCFacebookFriend get_friend(string id) { return Friends.Find(f => f.Id == id); }

	/// <summary>The picture comes from Facebook: a logged-in account gets it (blank), otherwise it never loads.</summary>
	public void load_friend_picture(GCFacebookFriend friend) {
		ServiceRunner.next_frame(() => {
			if (IsLoggedIn) { friend.PictureLoaded = true; }
		});
	}

	public void send_app_request(string message, string title, string request_type, string data, List<string> friend_ids) {
		var sent_to = new List<string>(friend_ids ?? new List<string>());
		ServiceRunner.next_frame(() => {
			if (IsLoggedIn) { on_app_request_completed_event?.Invoke(sent_to, request_type); }
		});
	}

	public void show_app_invite_request(string message, string title, string request_type, string data = null) {
		ServiceRunner.next_frame(() => {
			on_app_invite_failed_event?.Invoke(IsLoggedIn ? "Cancelled: no invite dialog on this device." : "Not logged in.");
		});
	}

	/// <summary>Deletes the requests the player has dealt with (refresh: fetch the list again; Facebook sends none).</summary>
	public void delete_app_request(List<GCFacebookRequest> requests, bool refresh) {
		Requests.RemoveAll(r => requests.Contains(r));
		if (refresh) { Requests.Clear(); }
	}

	public void post_to_feed(FacebookPostData post) {
		ServiceRunner.next_frame(() => {
			if (IsLoggedIn) { on_feed_post_successful_event?.Invoke(); }
			else { on_feed_post_failed_event?.Invoke("Not logged in."); }
		});
	}
}
