/*
 * Runs the bottom HUD: a settings panel that opens and closes on toggle, pause and play buttons,
 * music and sound mute toggles, and social login buttons. Opening the panel during a level pauses
 * the world, ducks the music, moves this object to the upper UI layer and turns on the faded
 * background. Closing it plays the dismiss tweens, blocks input for their length, then undoes
 * those steps in on_settings_dismiss_complete. With no level loaded, the panel only fades a
 * backdrop in and out. Level, popup, input and resume events are subscribed in Awake; login and
 * loot events are subscribed in setup_listeners.
 */
using UnityEngine;

public class HUDBottom : UIBase
{
	/// <summary>
	/// Backdrop fade tweens, played only when the panel opens or closes with no level loaded.
	/// </summary>
	[SerializeField] private UITweener m_tween_fade_background_show;
	[SerializeField] private UITweener m_tween_fade_background_dismiss;

	[SerializeField] private UIButton m_button_pause;
	[SerializeField] private UIButton m_button_play;
	[SerializeField] private UIButton m_button_settings;

	[SerializeField] private UILabel m_label_level_name;
	[SerializeField] private UILabel m_label_version;

	/// <summary>
	/// Button groups for the settings panel: show_settings hides all four, then turns on exactly
	/// one depending on build type, active screen and platform.
	/// </summary>
	[SerializeField] private UnityEngine.GameObject m_buttons_debug;
	[SerializeField] private UnityEngine.GameObject m_buttons_release;
	[SerializeField] private UnityEngine.GameObject m_buttons_release_facebook;
	[SerializeField] private UnityEngine.GameObject m_buttons_release_secondary_social;

	/// <summary>
	/// Turned off while input is out of the Normal state, so the faded pause button cannot be
	/// clicked.
	/// </summary>
	[SerializeField] private BoxCollider2D m_collider_pause;

	[SerializeField] private UnityEngine.GameObject m_display_paused;
	[SerializeField] private UnityEngine.GameObject m_display_paused_debug;

	[SerializeField] private UnityEngine.GameObject m_display_settings;
	/// <summary>
	/// Alpha tween on the pause button; on_input_changed_listener sets it to run from 1 to 0.5 and
	/// plays it forward or in reverse.
	/// </summary>
	[SerializeField] private TweenAlpha m_tween_buttton_pause;

	[SerializeField] private UITweener[] m_tween_settings_show;
	[SerializeField] private UITweener[] m_tween_settings_dismiss;

	/// <summary>
	/// Indicator sprites whose active state matches the GCFacebookManager login state, music mute
	/// and SFX mute, in that order.
	/// </summary>
	[SerializeField] private UISprite[] m_facebook_logout;
	[SerializeField] private UISprite[] m_music_off;
	[SerializeField] private UISprite[] m_sfx_off;

	/// <summary>
	/// When the panel opens, only the one for the current platform is shown: Game Center on iOS,
	/// Google Play Games everywhere else.
	/// </summary>
	[SerializeField] private UnityEngine.GameObject m_game_center_button;
	[SerializeField] private UnityEngine.GameObject m_google_play_games_button;

	public void on_debug_click()
	{
		dismiss_settings();
	}

	/// <summary>
	/// Checks run in order: with no network the no-internet popup opens; if the manager is not
	/// initialized nothing happens; otherwise the popup shown depends on whether the player is
	/// already logged in.
	/// </summary>
	public void on_facebook_click()
	{
		if(!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}

		if(!GCFacebookManager.Instance.IsInitialized)
		{
			return;
		}

		if(GCFacebookManager.Instance.IsLoggedIn)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInfo>().show();
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
		}
	}

	public void on_settings_click()
	{
		// Clicks are ignored while InputDisabled is set; dismiss_settings calls
		// disable_input(this) for the length of its close animation.
		if(InputDisabled)
		{
			return;
		}

		if(m_display_settings.activeSelf)
		{
			dismiss_settings();
		}
		else
		{
			show_settings();
		}
	}

	public void on_music_click()
	{
		// Flips the mute flag, then shows the "off" sprites exactly while music is muted.
		MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic = !MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic;
		NGUITools.SetActive(m_music_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic);
	}

	public void on_sfx_click()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX = !MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX;
		NGUITools.SetActive(m_sfx_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX);
	}

	public void on_quit_click()
	{
		// Asks UIManager to navigate back before closing the panel.
		MonoBehaviourSingleton<UIManager>.Instance.navigate_backwards();
		dismiss_settings();
	}

	public void on_secondary_social_click()
	{
		// On iOS the Game Center manager is used, on every other platform Google Play Games. If
		// the player is not logged in, one-shot listeners are attached and a login is started
		// instead of opening the popup. Those listeners remove themselves on success or failure.
		if(Platforms.IsiOS)
		{
			if(!GCGameCenterManager.IsLoggedIn)
			{
				GCGameCenterManager.on_login_complete_event += on_secondary_login_complete_listener;
				GCGameCenterManager.on_login_failed_event += on_secondary_login_failed_listener;
				GCGameCenterManager.login();
				return;
			}
		}
		else if(!GCGooglePlayGamesManager.Instance.IsLoggedIn)
		{
			GCGooglePlayGamesManager.on_login_complete_event += on_secondary_login_complete_listener;
			GCGooglePlayGamesManager.on_login_failed_event += on_secondary_login_failed_listener;
			GCGooglePlayGamesManager.Instance.login();
			return;
		}

		// Reached only when the platform's manager reports the player is already logged in.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSecondarySocial>().show();
	}

	public override bool navigate_backwards()
	{
		validate_disable_input_requests();
		
		// Back navigation is refused while input-disable requests remain. Otherwise, if this HUD
		// is active and a level is running, it opens the quit-level confirmation and reports the
		// back press as handled.
		if(m_disable_input_requests.Count > 0)
		{
			return false;
		}
		
		if(gameObject.activeSelf && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitLevel>().show();
			return true;
		}

		return false;
	}

	protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
	{
		// Only UIManager may tombstone this HUD; any other requester is rejected.
		return requester is UIManager;
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		// Facebook login changes update the logout sprites even while the panel is already open.
		GCFacebookManager.on_login_complete_event += on_login_complete_listener;
		GCFacebookManager.on_login_failed_event += on_login_failed_listener;
		GCFacebookManager.on_logout_complete_event += on_logout_complete_listener;

		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
	}

	private void show_settings()
	{
		// Returns early so the panel is never opened twice and never opened during a
		// LevelCelebration.
		if(m_display_settings.activeSelf || LevelCelebration.IsPlaying)
		{
			return;
		}

		NGUITools.SetActive(m_google_play_games_button, !Platforms.IsiOS);
		NGUITools.SetActive(m_game_center_button, Platforms.IsiOS);

		// Every group is reset first, so the branch below only needs to turn one on.
		NGUITools.SetActive(m_buttons_debug, false);
		NGUITools.SetActive(m_buttons_release_facebook, false);
		NGUITools.SetActive(m_buttons_release_secondary_social, false);
		NGUITools.SetActive(m_buttons_release, false);

		// Priority order: debug builds show the debug group; otherwise the login screen shows the
		// Facebook group; otherwise iOS picks a group by Game Center login state, and other
		// platforms pick by IsAmazon.
		if(Debug.isDebugBuild)
		{
			NGUITools.SetActive(m_buttons_debug, true);
		}
		else if(MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenLogin>())
		{
			NGUITools.SetActive(m_buttons_release_facebook, true);
		}
		else if(Platforms.IsiOS)
		{
			NGUITools.SetActive(m_buttons_release_secondary_social, GCGameCenterManager.IsLoggedIn);
			NGUITools.SetActive(m_buttons_release, !GCGameCenterManager.IsLoggedIn);
		}
		else
		{
			NGUITools.SetActive(m_buttons_release_secondary_social, !Platforms.IsAmazon);
			NGUITools.SetActive(m_buttons_release, Platforms.IsAmazon);
		}

		// Indicator sprites are read fresh each time the panel opens.
		NGUITools.SetActive(m_facebook_logout, GCFacebookManager.Instance.IsLoggedIn);
		NGUITools.SetActive(m_music_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic);
		NGUITools.SetActive(m_sfx_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX);

		NGUITools.SetActive(m_display_settings, true);
		UIHelper.play_tweens(m_tween_settings_show, true, true);

		// With no level loaded, only the backdrop fades in. During a level, pause is swapped for
		// play, the paused info shows the level name and build version, music is ducked, and the
		// object moves to the upper layer while the world pauses. This HUD is passed as the owner
		// of the faded background and the pause.
		if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			UIHelper.play_tween(m_tween_fade_background_show, true, true);
		}
		else
		{
			NGUITools.SetActive(m_button_pause, false);
			NGUITools.SetActive(m_button_play, true);

			NGUITools.SetActive(m_display_paused, true);
			NGUITools.SetActive(m_display_paused_debug, Debug.isDebugBuild);

			m_label_level_name.text = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName;
			m_label_version.text = StringDefinitions.build_version_number();

			MonoBehaviourSingleton<SoundManager>.Instance.duck_music(0f);
			NGUITools.SetLayer(gameObject, LayerDefinitions.UIUpper);
			MonoBehaviourSingleton<UIManager>.Instance.enable_faded_background(this);
			Main.pause_world(this);
		}
	}

	private void dismiss_settings()
	{
		// Returns if the panel is already closed, so repeated calls from popups, the quit button
		// or the debug button do not restart the animation.
		if(!m_display_settings.activeSelf)
		{
			return;
		}

		// Input stays disabled until on_settings_dismiss_complete, which is scheduled after the
		// dismiss tweens' total duration, so the panel is hidden only once they finish.
		disable_input(this);
		float animation_time = UIHelper.get_tween_duration(m_tween_settings_dismiss);
		UIHelper.play_tweens(m_tween_settings_dismiss, true, true);
		GameHelper.wait_to_call(this, on_settings_dismiss_complete, animation_time);
	}

	private void unpause_world()
	{
		// Puts the in-level HUD back in its running state. The level quit and level setup
		// listeners also call this without the panel having been opened.
		NGUITools.SetActive(m_button_pause, true);
		NGUITools.SetActive(m_button_play, false);

		NGUITools.SetActive(m_display_paused, false);
		NGUITools.SetActive(m_display_paused_debug, false);

		MonoBehaviourSingleton<UIManager>.Instance.disable_faded_background(this);
		NGUITools.SetLayer(gameObject, LayerDefinitions.UILower);
		Main.unpause_world(this);
	}

	private void on_settings_dismiss_complete()
	{
		NGUITools.SetActive(m_display_settings, false);

		// With no level loaded, input returns only after the backdrop fade's delay plus duration.
		// During a level, input returns at once, and the pause, layer, background and music
		// changes made by show_settings are undone.
		if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			UIHelper.play_tween(m_tween_fade_background_dismiss, true, true);
			GameHelper.wait_to_call(this, () => { enable_input(this); }, m_tween_fade_background_dismiss.delay + m_tween_fade_background_dismiss.duration);
		}
		else
		{
			enable_input(this);
			unpause_world();
			MonoBehaviourSingleton<SoundManager>.Instance.lift_music(0f);
		}
	}

	private void on_input_changed_listener(InputState previous, InputState current)
	{
		// Reacts only while the pause button is visible. Leaving Normal fades it to half alpha and
		// turns off its collider; returning to Normal plays the tween back and turns the collider
		// on. A change between two non-Normal states does nothing.
		if(!m_button_pause.gameObject.activeSelf)
		{
			return;
		}

		m_tween_buttton_pause.from = 1f;
		m_tween_buttton_pause.to = 0.5f;

		if(previous == InputState.Normal)
		{
			m_collider_pause.enabled = false;
			UIHelper.play_tween(m_tween_buttton_pause, true, true);
		}
		else if(current == InputState.Normal)
		{
			m_collider_pause.enabled = true;
			UIHelper.play_tween(m_tween_buttton_pause, false, false);
		}
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		if(!IsShowing)
		{
			return;
		}
	}

	private void on_level_quit_listener(LevelQuitSource source)
	{
		// After a level quit, the HUD returns to its out-of-level state: music comes back, the
		// world unpauses, only the settings button shows, and the panel closes without its dismiss
		// animation.
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music(0f);
		unpause_world();

		NGUITools.SetActive(m_button_pause, false);
		NGUITools.SetActive(m_button_play, false);
		NGUITools.SetActive(m_button_settings, true);

		NGUITools.SetActive(m_display_settings, false);
	}

	private void on_level_setup_complete_listener()
	{
		// At level start, only the pause button shows and the panel is closed straight away.
		unpause_world();

		NGUITools.SetActive(m_button_pause, true);
		NGUITools.SetActive(m_button_play, false);
		NGUITools.SetActive(m_button_settings, false);

		NGUITools.SetActive(m_display_settings, false);
	}

	/// <summary>
	/// Each of these three listeners reads IsLoggedIn again instead of relying on the event, so the
	/// logout sprites match the manager's actual state.
	/// </summary>
	private void on_login_complete_listener()
	{
		NGUITools.SetActive(m_facebook_logout, GCFacebookManager.Instance.IsLoggedIn);
	}

	private void on_login_failed_listener(string message)
	{
		NGUITools.SetActive(m_facebook_logout, GCFacebookManager.Instance.IsLoggedIn);
	}

	private void on_logout_complete_listener()
	{
		NGUITools.SetActive(m_facebook_logout, GCFacebookManager.Instance.IsLoggedIn);
	}

	/// <summary>
	/// Both outcomes detach the one-shot listeners; a successful login does not open the popup, so
	/// the player has to click again.
	/// </summary>
	private void on_secondary_login_complete_listener()
	{
		clear_secondary_login_attempt_listeners();
	}

	private void on_secondary_login_failed_listener()
	{
		clear_secondary_login_attempt_listeners();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, "Could not log in, try again later.", false);
	}

	/// <summary>
	/// Removes the handlers from both managers whatever the platform; removing a delegate that was
	/// never added leaves a C# event unchanged.
	/// </summary>
	private void clear_secondary_login_attempt_listeners()
	{
		GCGameCenterManager.on_login_complete_event -= on_secondary_login_complete_listener;
		GCGameCenterManager.on_login_failed_event -= on_secondary_login_failed_listener;

		GCGooglePlayGamesManager.on_login_complete_event -= on_secondary_login_complete_listener;
		GCGooglePlayGamesManager.on_login_failed_event -= on_secondary_login_failed_listener;
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		// Any popup that appears closes the settings panel.
		dismiss_settings();
	}

	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		// When the app resumes during an unpaused level with input enabled, the panel opens, and
		// opening it pauses the world.
		if(!Main.IsWorldPaused && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null && !InputDisabled)
		{
			show_settings();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Starting button groups before show_settings has ever run: debug builds show only the
		// debug group, while release builds show the Facebook and secondary social groups.
		NGUITools.SetActive(m_buttons_debug, Debug.isDebugBuild);
		NGUITools.SetActive(m_buttons_release_facebook, !Debug.isDebugBuild);
		NGUITools.SetActive(m_buttons_release_secondary_social, !Debug.isDebugBuild);
		NGUITools.SetActive(m_buttons_release, false);

		NGUITools.SetActive(m_display_settings, false);

		InputHandler.on_input_changed_event += on_input_changed_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
	}
}
