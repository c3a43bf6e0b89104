/*
 * Coordinates popups. Each popup type is created once and cached, and the shown popups are tracked
 * as a stack. Game and ad events set pending flags and call show_pending_popups. Popups report
 * show and dismiss through static events: a show pushes the popup and tombstones the old top, and
 * a dismiss pops it and reshows the new top. The faded background follows whether the stack is
 * empty. An ad redirect first dismisses every popup, then a timeout coroutine pauses the world
 * while m_waiting_for_web_redirect is set. Ad callbacks clear that flag and send the result to the
 * requester, or else to pending popups.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{
	private const string POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY = "PopupManager::PopupSaleCurrencyPremiumViewed";

	[SerializeField] private Transform m_popups_root;

	[SerializeField] private UISprite m_loading_spinner;
	[SerializeField] private float m_web_redirect_timeout;

	/// <summary>
	/// Holds one instance per type argument given to get, filled lazily by instantiate_popup.
	/// </summary>
	private Dictionary<Type, PopupBase> m_popups = new Dictionary<Type, PopupBase>();
	/// <summary>
	/// Popups in show order, with the last entry on top; only the top one receives back navigation
	/// and input toggles. A popup appears here at most once, because on_popup_show_listener checks
	/// Contains.
	/// </summary>
	private List<PopupBase> m_popup_stack = new List<PopupBase>();
	/// <summary>
	/// The UI element that started the current redirect. It is cleared once informed, or at once
	/// when the destination is not handled.
	/// </summary>
	private UIBase m_web_redirect_requester;
	/// <summary>
	/// True while the timeout coroutine waits for an ad outcome. Ad callbacks and app resume clear
	/// it, which ends the wait early.
	/// </summary>
	private bool m_waiting_for_web_redirect;

	/// <summary>
	/// Returns the cached popup, or instantiates one on the first request. The result is null if
	/// the prefab could not be instantiated, and the next call tries again.
	/// </summary>
	public T get<T>() where T : PopupBase
	{
		PopupBase popup = null;

		if (!m_popups.TryGetValue(typeof(T), out popup))
		{
			popup = instantiate_popup<T>();
		}

		return popup as T;
	}

	public bool is_active<T>() where T : PopupBase
	{
		return MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_popups_root);
	}

	/// <summary>
	/// True if any stacked popup is showing. Otherwise it falls back to the UI manager's check for
	/// a PopupBase under the popups root.
	/// </summary>
	public bool is_any_active()
	{
		foreach (PopupBase popup in m_popup_stack)
		{
			if (popup.IsShowing)
			{
				return true;
			}
		}

		return is_active<PopupBase>();
	}

	public PopupBase debug_get_top_popup()
	{
		// Returns null outside debug builds or when the stack is empty.
		if (!Debug.isDebugBuild || m_popup_stack.Count == 0)
		{
			return null;
		}
		return m_popup_stack[m_popup_stack.Count - 1];
	}

	/// <summary>
	/// Passes the requester to the top popup's enable or disable call. Returns false without
	/// changing anything when the stack is empty.
	/// </summary>
	public bool toggle_input_top_popup(MonoBehaviour requester, bool enable)
	{
		if (m_popup_stack.Count > 0)
		{
			PopupBase top_popup = m_popup_stack[m_popup_stack.Count - 1];

			if (enable)
			{
				top_popup.enable_input(requester);
			}
			else
			{
				top_popup.disable_input(requester);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Does nothing while the ad system is busy. Otherwise it records the requester and the
	/// redirect details in Main, then starts prep_for_web_redirect with the provider call to run
	/// after popups are dismissed. Other destinations clear the requester and start nothing.
	/// </summary>
	public void web_redirect(UIBase requester, WebRedirectDestination destination, WebRedirectSource source, string placement_alias = "", Dictionary<string, string> additional_data = null)
	{
		if (AdSystem.IsBusy) { return; }

		m_web_redirect_requester = requester;
		Main.LastWebRedirectDestination = destination;
		Main.LastWebRedirectSource = source;
		Main.LastWebRedirectPlacementAlias = placement_alias;

		switch (destination)
		{
			case WebRedirectDestination.Tapjoy:
				// The lambda binds placement_alias so the Tapjoy call fits prep's callback, which
				// takes one argument.
				StartCoroutine(prep_for_web_redirect((Dictionary<string, string> data) => { show_tapjoy(placement_alias, data); }, additional_data));
				break;
			case WebRedirectDestination.VideoProvider:
				StartCoroutine(prep_for_web_redirect(show_video_provider, additional_data));
				break;
			default:
				m_web_redirect_requester = null;
				break;
		}
	}

	/// <summary>
	/// The order sets priority for checks that decline while another popup is active, as the ones
	/// shown here do. The first pending popup to show blocks the later ones until the next call.
	/// </summary>
	public void show_pending_popups()
	{
		PopupUnlockLevelComplete.show_if_pending();
		PopupStoryProgression.show_if_pending();
		PopupPowerUpUnlocked.show_if_pending();
		PopupPowerUpIncent.show_if_pending();
		PopupSaleCurrencyPremium.show_if_pending();
		PopupTapjoyPending.show_if_pending();
		PopupTapjoySuccess.show_if_pending();
		PopupDailyGiftReward.show_if_pending();
		PopupVideoNotReady.show_if_pending();
        PopupFacebookShare.show_if_pending();
        PopupRateUs.show_if_pending();
		PopupLivesMaxIAP.show_if_pending();
	}

	public void navigate_backwards()
	{
		if (m_popup_stack.Count > 0)
		{
			// Back navigation goes only to the top popup.
			m_popup_stack[m_popup_stack.Count-1].navigate_backwards();
		}
	}

	public void dismiss_all(Action on_complete = null)
	{
		StartCoroutine(dismiss_all_coroutine(on_complete));
	}

	private IEnumerator dismiss_all_coroutine(Action on_complete = null)
	{
		yield return new WaitForFixedUpdate();

		// Dismisses from the top down. The loop relies on each dismiss removing the popup through
		// on_popup_dismiss_listener; otherwise the same popup would be picked again.
		while (m_popup_stack.Count > 0)
		{
			PopupBase popup = m_popup_stack.last();

			// Stops at the first popup whose input is disabled (busy); on_complete then never runs.
			if (popup.InputDisabled)
			{
				yield break;
			}

			popup.dismiss();

			// Waits a fixed step after each dismissal so it completes before the next one.
			yield return new WaitForFixedUpdate();
		}

		if (on_complete != null)
		{
			on_complete();
		}
	}

	/// <summary>
	/// Hands the points to the requester once and then forgets it. It returns the requester's
	/// answer, or false when there is none; false makes the ad listeners fall back to their own
	/// handling.
	/// </summary>
	private bool inform_web_redirect_requester(int points = 0)
	{
		if (m_web_redirect_requester == null)
		{
			return false;
		}

		bool success = m_web_redirect_requester.on_web_redirect_complete(points);
		m_web_redirect_requester = null;

		return success;
	}

	private IEnumerator prep_for_web_redirect(Action<Dictionary<string, string>> on_success, Dictionary<string, string> additional_data = null)
	{
		// Popups are cleared before anything else. This runs even if dismissal stopped early at a
		// busy popup.
		yield return StartCoroutine(dismiss_all_coroutine());

		// When offline, only the no-internet popup appears; neither the timeout nor the provider
		// call runs.
		if (!NetworkStateManager.isConnected)
		{
			get<PopupNoInternet>().show();
			yield break;
		}

		MonoBehaviourSingleton<UIManager>.Instance.enable_faded_background(this);

		// The timeout is started without waiting on it, so the provider call follows in the same
		// step.
		StartCoroutine(web_redirect_timeout_coroutine());
		on_success(additional_data);
	}

	/// <summary>
	/// Pauses the world and shows the spinner until a callback clears the wait flag or
	/// m_web_redirect_timeout runs out. Time.deltaTime is subtracted at each fixed step; for
	/// example, a timeout of 10 with a deltaTime of 0.02 ends after about 500 steps.
	/// </summary>
	private IEnumerator web_redirect_timeout_coroutine()
	{
        Main.pause_world(this);
		NGUITools.SetActive(m_loading_spinner, true);
 		m_waiting_for_web_redirect = true;
		float timeout = m_web_redirect_timeout;
		while (timeout > 0 && m_waiting_for_web_redirect)
		{
			yield return new WaitForFixedUpdate();
			timeout -= Time.deltaTime;
		}
		NGUITools.SetActive(m_loading_spinner, false);
        Main.unpause_world(this);

		// A flag still set means the time ran out with no callback. Only video redirects report
		// that, through the not-ready popup.
		if (m_waiting_for_web_redirect && Main.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
		{
			get<PopupVideoNotReady>().show();
		}

		m_waiting_for_web_redirect = false;

		// If a popup is already up, the faded background stays for it.
		if (is_active<PopupBase>())
		{
			yield break;
		}

		show_pending_popups();

		// Waits one step so popups raised by the pending checks are active before the background
		// is dropped.
		yield return new WaitForFixedUpdate();

		if (is_active<PopupBase>())
		{
			yield break;
		}
	
		MonoBehaviourSingleton<UIManager>.Instance.disable_faded_background(this);
	}

	private void show_tapjoy(string placement_alias, Dictionary<string, string> additional_data = null)
	{
		// In the editor, a confirmation popup appears instead. The editor listeners below match
		// its title and message to produce a reward or a failure.
		if (Application.isEditor)
		{
			GameHelper.wait_to_call(this, () => { get<PopupConfirmation>().show("Offer Wall", "Did you complete\nan offer?", false); }, 1);
		}
		else
		{
			AdSystem.show_incentivized(placement_alias, additional_data);
		}
	}

	private void show_video_provider(Dictionary<string, string> additional_data = null)
	{
		if (Application.isEditor)
		{
			GameHelper.wait_to_call(this, () => { get<PopupConfirmation>().show("Video Ad", "Did you watch\nthe video ad?", false); }, 1);
		}
		else
		{
			AdSystem.show_incentivized("default_video", additional_data);
		}
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		// A popup already in the stack is not pushed again, for example one reshown after the
		// popup above it was dismissed. Otherwise the old top is tombstoned before the push.
		if (popup != null && !m_popup_stack.Contains(popup))
		{
			if (m_popup_stack.Count > 0)
			{
				m_popup_stack.last().tombstone(this);
			}
			m_popup_stack.Add(popup);
		}

		// The background turns on when the stack holds exactly one popup.
		if (m_popup_stack.Count == 1)
		{
			UIManager.Instance.enable_faded_background(this);
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// Dismissing a popup that is not in the stack changes nothing here, but the checks below
		// still run.
		if (popup != null && m_popup_stack.Contains(popup))
		{
			m_popup_stack.Remove(popup);

			if (m_popup_stack.Count > 0)
			{
				m_popup_stack.last().show();
			}
		}

		if (m_popup_stack.Count == 0)
		{
			UIManager.Instance.disable_faded_background(this);
		}

		// Marks the premium currency sale as viewed so on_active_sale_changed_listener does not
		// queue it again until the flag is cleared.
		if (popup is PopupSaleCurrencyPremium)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, true);
		}

		if (popup is PopupLevelObjective)
		{
			// Dismissing the level objective is the point where the power-up unlock popup rechecks
			// its status.
			PopupPowerUpUnlocked.check_status();
		}

		GC.Collect();

		// Each dismissal gives pending popups a chance to appear.
		show_pending_popups();
	}

	private T instantiate_popup<T>() where T : PopupBase
	{
		PopupBase popup = UIPrefabReferences.instantiate<T>();

		// A failed prefab lookup is neither parented nor cached.
		if (popup == null)
		{
			return null;
		}

		GameHelper.add_child_to_parent(popup.transform, m_popups_root);

		m_popups[typeof(T)] = popup;

		return popup as T;
	}

	/// <summary>
	/// Clears the popups and the pending flags so nothing queued before a load appears afterwards.
	/// </summary>
	private void on_load_game_state_started_event()
	{
		dismiss_all(null);
		PopupSaleCurrencyPremium.Pending = false;
		PopupTapjoyPending.Pending = false;
		PopupTapjoySuccess.PendingPoints = 0;
		PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options();
	}

	private void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
	{
		show_pending_popups();
	}

	private void on_level_celebration_complete_listener()
	{
		get<PopupLevelWon>().show();
	}

	private void on_level_lock_unlocked_listener(LevelLock level_lock)
	{
		PopupUnlockLevelComplete.Pending = true;
	}

	private void on_level_bootstrap_listener()
	{
		get<PopupBootstrap>().show();
	}

	private void on_level_setup_complete_listener()
	{
		get<PopupLevelObjective>().show();
		PopupPowerUpIncent.Pending = true;
	}

	private void on_player_resource_overflow_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		get<PopupGenericMessage>().show("Error", string.Format("You've maxed your resource!\n\n{0}", StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[resource_type]));
	}

	/// <summary>
	/// Runs when a ball launches and no level balls are left. With lightning ball still locked, the
	/// lose popup shows; otherwise PopupSoClose shows at 0.9 objective progress or more, and
	/// PopupOutOfBalls below that. For example, an unlocked power-up at 0.92 gives PopupSoClose.
	/// </summary>
	private void on_ball_state_changed_listener(BallState state)
	{
		// Nothing shows without a current level or while the celebration plays.
		if (LevelManager.Instance.CurrentLevel == null || LevelCelebration.IsPlaying)
		{
			return;
		}

		if (state == BallState.Launched && !PlayerResourceManager.Instance.has_amount(PlayerResourceType.LevelBalls, 1))
		{
			if (!PowerUpManager.Instance.get_power_up(PlayerResourceType.PowerUpLightningBall).IsUnlocked)
			{
				get<PopupLevelLose>().show();
			}
			else if (LevelManager.Instance.CurrentLevel.ObjectivesProgress >= 0.9f)
			{
				get<PopupSoClose>().show();
			}
			else
			{
				get<PopupOutOfBalls>().show();
			}
		}
	}

	private void on_pre_level_power_ups_activated_listener()
	{
		show_pending_popups();
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		show_pending_popups();
	}

	/// <summary>
	/// When a sale ends, the viewed flag is reset so the next sale can be offered. A new sale not
	/// yet viewed is queued, and shown at once if no popup is active.
	/// </summary>
	private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
	{
		if (new_sale == null)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
			return;
		}

		if (!SaveSystem.get_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false))
		{
			PopupSaleCurrencyPremium.Pending = true;

			if (!this.is_active<PopupBase>())
			{
				PopupSaleCurrencyPremium.show_if_pending();
			}
		}
	}

	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		m_waiting_for_web_redirect = false;
	}

	private void on_login_listener()
	{
		// The viewed flag is reset only when no sale is active, so an ongoing sale already seen is
		// not offered again.
		if(!IAPHelper.IsSaleActive)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
		}

		show_pending_popups();
	}

	/// <summary>
	/// A reward of zero or less is rerouted as a failure with a reason. Otherwise the wait ends and
	/// the requester takes the reward. If there is no requester, or it returns false, offer-wall
	/// rewards add premium currency and daily-gift redirects queue the gift popup as successful.
	/// </summary>
	private void on_incentivized_reward_granted_listener(ref RewardInfo info)
	{
		if(info.m_reward_amount <= 0)
		{
			RewardInfo failed_info = new RewardInfo(info.m_provider_name, info.m_placement_alias, info.m_placement_id, info.m_is_offerwall, info.m_reward_amount, "Reward was 0", info.m_additional_data);
			on_incentivized_reward_failed_listener(ref failed_info);
			return;
		}

		m_waiting_for_web_redirect = false;

		if (inform_web_redirect_requester(info.m_reward_amount))
		{
			return;
		}

		if (info.m_is_offerwall)
		{
			process_points(PlayerResourceType.CurrencyPremium, info.m_reward_amount, PlayerResourceSource.AdOfferWall);
		}
		else if (Main.LastWebRedirectSource == WebRedirectSource.DailyGift)
		{
			PopupDailyGiftReward.WebRedirectSucceeded = true;
			PopupDailyGiftReward.Pending = true;
			show_pending_popups();
		}
	}

	/// <summary>
	/// Ignored unless a redirect is awaited, so a failure after the timeout or after another
	/// callback changes nothing. Otherwise the requester is told with zero points, or else the
	/// destination's pending popup is queued.
	/// </summary>
	private void on_incentivized_display_failed_listener(string provider, string placement_alias)
	{
		if (!m_waiting_for_web_redirect)
		{
			return;
		}

		m_waiting_for_web_redirect = false;

		if (inform_web_redirect_requester())
		{
			return;
		}

		switch(Main.LastWebRedirectDestination)
		{
			case WebRedirectDestination.Tapjoy:
				PopupTapjoyPending.Pending = true;
				break;
			case WebRedirectDestination.VideoProvider:
				PopupVideoNotReady.Pending = true;
				break;
		}

		show_pending_popups();
	}

	/// <summary>
	/// This only ends the wait; the grant and failure callbacks deal with the outcome.
	/// </summary>
	private void on_incentivized_dismissed_listener(string provider, string placement_alias)
	{
		m_waiting_for_web_redirect = false;
	}

	/// <summary>
	/// Unlike a display failure, this runs even after the wait has ended. With no requester, Tapjoy
	/// queues its pending popup. Video queues the daily-gift popup as failed when the gift started
	/// the redirect, and the not-ready popup otherwise.
	/// </summary>
	private void on_incentivized_reward_failed_listener(ref RewardInfo info)
	{
		m_waiting_for_web_redirect = false;

		if (inform_web_redirect_requester())
		{
			return;
		}

		switch(Main.LastWebRedirectDestination)
		{
			case WebRedirectDestination.Tapjoy:
				PopupTapjoyPending.Pending = true;
				break;
			case WebRedirectDestination.VideoProvider:
				if(Main.LastWebRedirectSource == WebRedirectSource.DailyGift)
				{
					PopupDailyGiftReward.WebRedirectSucceeded = false;
					PopupDailyGiftReward.Pending = true;
				}
				else
				{
					PopupVideoNotReady.Pending = true;
				}
				break;
		}

		show_pending_popups();
	}

	/// <summary>
	/// Adds points only when positive. The success popup with those points is queued only for
	/// Tapjoy redirects.
	/// </summary>
	private void process_points(PlayerResourceType resource_type, int points, PlayerResourceSource source)
	{
		if (points > 0)
		{
			PlayerResourceManager.Instance.add_amount(resource_type, points, source);
		}

		if (Main.LastWebRedirectDestination == WebRedirectDestination.Tapjoy)
		{
			PopupTapjoySuccess.PendingPoints = points;
			show_pending_popups();
		}
	}

	#region Editor
	/// <summary>
	/// Matches the exact title and message set by show_tapjoy or show_video_provider, then feeds a
	/// reward of 1 through the grant listener.
	/// </summary>
	private void editor_on_popup_confirmation_confirm_listener(string title, string message)
	{
		if (title == "Offer Wall" &&
			message == "Did you complete\nan offer?")
		{
			RewardInfo info = new RewardInfo("Tapjoy", "offer_wall", "offer_wall", true, 1, string.Empty, string.Empty);
			on_incentivized_reward_granted_listener(ref info);
		}
		else if (title == "Video Ad" &&
			message == "Did you watch\nthe video ad?")
		{
			RewardInfo info = new RewardInfo("RandomVideoProvider", "default_video", "default_video", false, 1, string.Empty, string.Empty);
			on_incentivized_reward_granted_listener(ref info);
		}
	}

	/// <summary>
	/// A decline feeds a zero reward with a reason through the failure listener.
	/// </summary>
	private void editor_on_popup_confirmation_decline_listener(string title, string message)
	{
		if (title == "Offer Wall" &&
			message == "Did you complete\nan offer?")
		{
			RewardInfo info = new RewardInfo("Tapjoy", "offer_wall", "offer_wall", true, 0, "debug user decline", string.Empty);
			on_incentivized_reward_failed_listener(ref info);
		}
		else if (title == "Video Ad" &&
			message == "Did you watch\nthe video ad?")
		{
			RewardInfo info = new RewardInfo("RandomVideoProvider", "default_video", "default_video", false, 0, "debug user decline", string.Empty);
			on_incentivized_reward_failed_listener(ref info);
		}
	}
	#endregion

	#region MonoBenahviour
	private void Start()
	{
		AdSystem.OnIncentivizedFailedEvent += on_incentivized_display_failed_listener;
		AdSystem.OnIncentivizedDismissedEvent += on_incentivized_dismissed_listener;
		AdSystem.OnRewardFailedToGrantEvent += on_incentivized_reward_failed_listener;
		AdSystem.OnRewardGrantedEvent += on_incentivized_reward_granted_listener;
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
		IAPHelper.on_active_sale_changed_event += on_active_sale_changed_listener;
		LevelCelebration.on_level_celebration_complete_event += on_level_celebration_complete_listener;
		LevelLock.on_level_lock_unlocked_event += on_level_lock_unlocked_listener;
		LevelManager.on_level_bootstrap_event += on_level_bootstrap_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		Main.on_login_event += on_login_listener;
		PlayerResource.on_resource_overflow_event += on_player_resource_overflow_listener;
		// The show and dismiss events are what keep m_popup_stack in step with the screen.
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupConfirmation.editor_on_popup_confirmation_confirm_event += editor_on_popup_confirmation_confirm_listener;
		PopupConfirmation.editor_on_popup_confirmation_decline_event += editor_on_popup_confirmation_decline_listener;
		PowerUpManager.on_pre_level_power_ups_activated_event += on_pre_level_power_ups_activated_listener;
		SaveSystem.on_load_game_state_started_event += on_load_game_state_started_event;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_tweens_finished_listener;
	}

	/// <summary>
	/// Awake registers the instance before any Start runs, so listeners and other objects can reach
	/// it.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<PopupManager>.Instance = this;
	}
	#endregion
}
