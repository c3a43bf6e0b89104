using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class Main : MonoBehaviourSingleton<Main> {
	public enum GemShopEntrySource {
		Invalid,
		GemPlusButton,
		PreLevelPowerupShop,
		PreLaunchPowerupShop,
		OutOfBallsPopup,
		LivesPopup,
		SoCloseOutOfBallsPopup,
		UnlockLevelPopup,
		GemShopHUDButton,
        GemSalePopup
	}

	#region Public API
	private static List<MonoBehaviour> s_pause_requests = new List<MonoBehaviour>();
	private static float s_time_playtime_queried = 0;
	private static float s_play_time_seconds = 0;

	// This is used to determine where the user has come from when the user lands on the GemShop
	public static WebRedirectDestination LastWebRedirectDestination = WebRedirectDestination.Invalid;
	public static WebRedirectSource LastWebRedirectSource = WebRedirectSource.Invalid;
	public static GemShopEntrySource LastClickedBeforeGemShop = GemShopEntrySource.Invalid;

	public const string GAME_NAME = "Brick Breaker Hero";
	public const float VIDEO_TIME_OUT = 15;
	public const float LOAD_DELAY = 0.1f;
	public const int MINUTES_IN_DAY = 1440;

	public static event Action on_login_event = null;
	public static event Action on_date_changed_event = null;
	public static event Action on_world_pause_event = null;
	public static event Action on_world_unpause_event = null;
	public static event Action on_managers_loaded_event = null;

	private const string APP_URL_IOS = "https://itunes.apple.com/us/app/brick-breaker-hero!/id1004678927?ls=1&mt=8";
	private const string APP_URL_AMAZON = "http://www.amazon.com/gp/product/B016IXW0GE";
	private const string APP_URL_GOOGLE = "https://play.google.com/store/apps/details?id=com.dalratec.bbh";
	private const string MARKET_URL_GOOGLE = "https://play.google.com/store/apps/details?id=com.dalratec.bbh";
	private const string APP_VERSION_SAVE_KEY = "Main::Version";
	private const string LAST_CHECK_IN_DATE_SAVE_KEY = "Main::LastCheckInDate";
	private const string LOGIN_SAVE_KEY = "Main::LogInTime";
	private const string LOGOUT_SAVE_KEY = "Main::LogOffTime";
	private const string SESSION_SAVE_KEY = "Main::Session";
	private const string PLAY_TIME_SECONDS_SAVE_KEY = "Main::PlayTimeSeconds";
	private const string NOTIFICATIONS_SAVE_KEY = "Main::Notifications";
	private const string VIBRATION_SAVE_KEY = "Main::Vibration";
	private const string LAST_WEB_REDIRECT_PLACMENT_ALIAS_SAVE_KEY = "Main::LastWebRedirectPlacementAlias";

	public static Camera Camera { get; private set; }
	public static TimeSpan TimeSinceLastLogin { get; private set; }
	public static string AdvertiserID { get; private set; }
	public static bool IsLoginDateSet { get; private set; }
	public static bool IsFlushingAllowed { get; set; }
	public static bool IsSavingEnabled { get; set; }
	public static bool IsQuitting { get; set; }

	public static string LastWebRedirectPlacementAlias {
		get { return SaveSystem.get_string(LAST_WEB_REDIRECT_PLACMENT_ALIAS_SAVE_KEY); }
		set { SaveSystem.set_string(LAST_WEB_REDIRECT_PLACMENT_ALIAS_SAVE_KEY, value); }
	}

	public static float SaveSystemDataAppVersion {
		get { return SaveSystem.get_float(APP_VERSION_SAVE_KEY); }
		private set { SaveSystem.set_float(APP_VERSION_SAVE_KEY, value); }
	}

	public static int Session {
		get { return SaveSystem.get_int(SESSION_SAVE_KEY); }
		private set { SaveSystem.set_int(SESSION_SAVE_KEY, value); }
	}

	public static bool IsFirstSession {
		get { return Session == 1; }
	}

	public static string MarketURL {
		get {
			if (Platforms.IsiOS) { return APP_URL_IOS; }
			else if (Platforms.IsAmazon) { return APP_URL_AMAZON; }

			return MARKET_URL_GOOGLE;
		}
	}

	public static string AppPageURL {
		get {
			if (Platforms.IsiOS) { return APP_URL_IOS; }
			else if (Platforms.IsAmazon) { return APP_URL_AMAZON; }

			return APP_URL_GOOGLE;
		}
	}

	public static float PlayTimeSeconds {
		get {
			s_play_time_seconds = s_play_time_seconds + (Time.time - s_time_playtime_queried);
			s_time_playtime_queried = Time.time;
			return s_play_time_seconds;
		}

		private set {
			s_play_time_seconds = value;
			s_time_playtime_queried = Time.time;
		}
	}

	public static bool NotificationsOn {
		get { return SaveSystem.get_bool(NOTIFICATIONS_SAVE_KEY, true); }
		set {
			SaveSystem.set_bool(NOTIFICATIONS_SAVE_KEY, value);

			try {
				NotificationsManager.Instance.NotificationsEnabled = value;
			}
			catch (Exception) {
				// [HACK]: Google Play sometime throws an exception on Main.Start?
				//   Avoid throwing NullReferenceExceptions by adding this
			}
		}
	}

	public static bool VibrationOn {
		get { return SaveSystem.get_bool(VIBRATION_SAVE_KEY, true); }
		set { SaveSystem.set_bool(VIBRATION_SAVE_KEY, value); }
	}

	// We should be trying to use this method over the previous method until we eradicate the reliance on the error prone method of using its Main.Instance.TimeSinceLastLogin feature first.
	public static DateTime LastConfirmedDate {
		get { return MonoBehaviourSingleton<Main>.Instance.m_login_date.Add(new TimeSpan(0, 0, Mathf.FloorToInt(Mathf.Max(0, Time.time - MonoBehaviourSingleton<Main>.Instance.m_time_date_aqcuired)))); }
	}

	public static bool IsWorldPaused {
		get {
			validate_disable_input_requests();
			return s_pause_requests.Count > 0;
		}
	}

	[SerializeField] private Transform m_recycling_bin;
	public Transform RecyclingBin {
		get { return m_recycling_bin; }
	}

	public static void pause_world(MonoBehaviour requester) {
		if (requester == null || s_pause_requests.Contains(requester)) { return; } // prevents double-requests
		GC.Collect(); // TEST Use for profiling

		s_pause_requests.Add(requester);
		if (s_pause_requests.Count == 1 && on_world_pause_event != null) { on_world_pause_event(); }
	}

	public static void unpause_world(MonoBehaviour requester) {
		if (requester == null || s_pause_requests.Contains(requester) == false) { return; } // can't remove something that wasn't originally added in the first place
		GC.Collect(); // TEST Use for profiling

		s_pause_requests.Remove(requester);
		if (s_pause_requests.Count == 0 && on_world_unpause_event != null) { on_world_unpause_event(); }
	}

	public static void validate_disable_input_requests() {
		if (s_pause_requests.Count == 0) { return; }
		s_pause_requests.RemoveAll(x => x == null); // if one of the MonoBehaviours destructed without removing the pause request
		s_pause_requests.RemoveAll(x => x.gameObject.activeInHierarchy == false); // if one of the MonoBehaviours destructed without removing the pause request

		if (s_pause_requests.Count == 0 && on_world_unpause_event != null) { on_world_unpause_event(); }
	}

	public void save(bool post_to_cloud = false) {
		if (IsSavingEnabled == false || IsQuitting) { return; }

		SaveSystemDataAppVersion = AppInfo.Instance.Version;

		// global manager saving
		PlayerResourceManager.Instance.save();
		AdManager.Instance.save();
		SoundManager.Instance.save();

		// if modified is false then the game state file has not been loaded
		// EX: Quitting in the main menu right after opening the game
		// This is done to avoid saving the game state before loading it for the first time
		if (SaveSystem.IsDataModified == false) { return; }

		// login/playtime updated
		SaveSystem.set_date(LOGIN_SAVE_KEY, m_login_date);
		SaveSystem.set_date(LOGOUT_SAVE_KEY, LastConfirmedDate);
		SaveSystem.set_float(PLAY_TIME_SECONDS_SAVE_KEY, PlayTimeSeconds);

		// save
		SaveSystem.save_game_state("BoASave");
		if (post_to_cloud) { BoACloudSaveManager.post(); }
		GC.Collect();
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public static void debug_change_session(int delta) {
		Session = Mathf.Max(0, Session + delta);
	}
	#endregion

	void setup_network_required_plugins() {
		if (m_network_required_plugins_setup || NetworkStateManager.isConnected == false) { return; }

		try {
			DeviceUtilities.OnAdvertiserIDObtained += new System.Action<string>(on_advertiser_id_obtained_listener);
		} catch (Exception) { }

		IAPManager.Instance.initialize();

		if (!Application.isEditor) {
			try {
				string platform = String.Empty;
				if (Platforms.IsiOS) { 
					platform = "iOS"; 
				} else if (Platforms.platform == Platform.Android) {
					if (Platforms.IsAmazon) {
						platform = "Amazon";
					} else {
						platform = "GooglePlay";
					}
				}
				AdSystem.request_profile(platform);
			} catch (Exception) { }
		} else {
			AdSystem.request_profile("Editor");
		}

		switch (ABVariables.TAPJOY_METHOD.Value) {
			case 1:
				TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.CurrencyPop;
				break;
			case 2:
				TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Powerup10;
				break;
			case 3:
				TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.Powerup20;
				break;
		}

		BoACloudSaveManager.setup();
		CrossPromo.setup();
		SocialManager.Instance.setup();
		m_network_required_plugins_setup = true;
	}

	bool m_network_required_plugins_setup = false;

	void setup_listeners() {
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		NetworkStateManager.OnConnectedEvent += on_connected_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
	}

	void on_advertiser_id_obtained_listener(string id) {
		AdvertiserID = id;
		GCCloudDataHandler.initialize(id);
		AppsFlyer.initialize(id);
	}

	void on_level_setup_start_listener() {
		save();
	}

	void on_network_connected_listener(bool is_connected) {
		if (is_connected) {
			NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
			setup_date();
		}
	}

	void on_application_resume_listener(bool is_new_session_on_return) {
		if (is_new_session_on_return) {
			IsLoginDateSet = false;
			Session++;
		}

		setup_date();

		GameNotificationManager.Instance.check_for_push_notification_rewards();
	}

	void on_application_pause_listener(bool is_new_session_on_return) {
		NetworkStateManager.stop();
		save();
	}

	void on_application_quit_listener() {
		StopAllCoroutines();
		NetworkStateManager.stop();
		save();
	}

	void on_currency_premium_changed_listener(int amount, int delta, PlayerResourceSource source) {
		GameHelper.wait_to_call(this, () => {
			save(source != PlayerResourceSource.CloudSaveResolution); // no need to waste time saving what was just loaded
		}, 0);
	}

	void on_popup_show_listener(PopupBase popup) {
		if (popup is PopupQuitGame) { save(); }
	}

	void setup_date() {
		if (!NetworkStateManager.isConnected) {
			NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
			NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
			TimeSinceLastLogin = default(TimeSpan);
			return;
		}

		NetworkStateManager.on_date_set_event -= on_date_set_listener;
		NetworkStateManager.on_date_set_event += on_date_set_listener;
		NetworkStateManager.query_network_date();
	}

	void setup_global_managers() {
		Camera = Camera.main;

		PlayerResourceManager.Instance.setup();
		Statistics.setup();
		GameMetrics.Instance.setup();
		AdManager.Instance.setup();
		LevelManager.Instance.setup();
		KingdomManager.Instance.setup();
		SoundManager.Instance.setup();
		ProductManager.Instance.setup();
		UIManager.Instance.setup();
		SaleManager.Instance.setup();
    }

    void load_global_managers() {
		PlayTimeSeconds = SaveSystem.get_float(PLAY_TIME_SECONDS_SAVE_KEY, 0);
		if (!IsLoginDateSet) { m_login_date = SaveSystem.get_date(LOGOUT_SAVE_KEY); } // a network date already set is newer

		PlayerResourceManager.Instance.load();
		SoundManager.Instance.load();
		AdManager.Instance.load();

		if (on_managers_loaded_event != null) { on_managers_loaded_event(); }
	}

	void on_date_set_listener(DateTime date) {
		NetworkStateManager.on_date_set_event -= on_date_set_listener;
		setup_network_required_plugins();

		m_login_date = date;
		m_time_date_aqcuired = Time.time;
		TimeSinceLastLogin = m_login_date.Subtract(SaveSystem.get_date(LOGOUT_SAVE_KEY, date));
		IsLoginDateSet = true;

		IAPHelper.process_sales();
		GameHelper.wait_to_call(this, check_for_new_date);

		if (on_login_event != null) { on_login_event(); }
	}

	void check_for_new_date() {
		var date = GameHelperBoA.convert_to_check_in_date(LastConfirmedDate);
		if (date == SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY)) { return; }

		SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, date);
		if (on_date_changed_event != null) { on_date_changed_event(); }
	}

	void on_connected_listener(bool connected) {
		if (connected) { setup_network_required_plugins(); }
	}

	void on_load_game_state_finished_listener(bool success) {
		if (success == false) { return; }
		if (SaveSystemDataAppVersion > AppInfo.Instance.Version) {
			return;
		}

		load_global_managers();
		IsSavingEnabled = true;
	}

	DateTime m_login_date = new DateTime();
	float m_time_date_aqcuired;

	void Start() {
		if (Application.isEditor == false) { Application.targetFrameRate = 60; }
		Input.multiTouchEnabled = false;

		Session++;
		setup_date();
		setup_global_managers();
		setup_network_required_plugins();
		load_global_managers();
		setup_listeners();
		UIManager.Instance.show();
		unpause_world(this);

		if (LoadingSceneLogic.AutoToggleDebugMenu) {
#if DEBUG || UNITY_EDITOR
			showDebugPanel(true);
#endif
		}

		GameNotificationManager.Instance.check_for_push_notification_rewards();

		GameHelper.wait_to_call(this, () => {
			UnityEngine.Debug.Log("--- Game Initialized ---", this);
		}, 0);
	}

	void showDebugPanel(bool show) {
		WidgetDebug widget_debug = FindObjectOfType<WidgetDebug>();
		if (show && widget_debug != null) { widget_debug.toggle_visibility(); }
	}

	void Awake() {
		Instance = this;
		pause_world(this);
	}
}
