/*
 * Gates and runs a login prompt that shows the PopupFacebookInfo popup to players who are not
 * logged in. can_show rejects while any popup or tutorial is active, while the player is logged
 * in, during the cooldown, or below the progression threshold. show hooks the popup's login and
 * logout click events plus the global dismiss event, opens the popup and restarts the cooldown at
 * once. A click reports its button name through on_click and drops only the click hooks. The
 * dismiss hook stays until PopupFacebookInfo itself closes, which then ends this interstitial.
 */
using System;
using CoreTech;
using GameCore;

public class InternalInterstitialPopupFacebookLogin : InternalInterstitial
{
	private const string DATE_UNTIL_CAN_SHOW_KEY = "PopupFacebookInfo::DateUntilCanShow";

	public override string Identifier { get { return "PopupFacebookLogin"; } }

	public static DateTime DateUntilCanShow { get { return TimerManager.get_target_date(DATE_UNTIL_CAN_SHOW_KEY); } }
	public static float SecondsUntilCanShow { get { return (float)TimerManager.get_time_remaining(DATE_UNTIL_CAN_SHOW_KEY).TotalSeconds; } }
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_set_cooldown(System.TimeSpan timespan)
	{
		TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
		TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, System.DateTime.UtcNow.Add(timespan), true);
	}

	public override bool can_show()
	{
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
            return false;
		}

		if(GCFacebookManager.Instance.IsLoggedIn)
		{
			return false;
		}

		// Check cooldown.
		if (SecondsUntilCanShow > 0)
		{
			return false;
		}
		
		if(LevelManager.Instance.CurrentProgressionIndex < ABVariables.FACEBOOK_LOGIN_PROMPT_POPUP_RPI.Value)
		{
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id)
	{
		PopupFacebookInfo.on_login_click_event += on_login_click_listener;
		PopupFacebookInfo.on_logout_click_event += on_logout_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		MonoBehaviourSingleton<PopupManager>.Instance.@get<PopupFacebookInfo>().show();

		TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
		// The cooldown starts when the popup is shown, not on a click, so closing the popup
		// without choosing still blocks it for the configured number of seconds.
		TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, System.DateTime.UtcNow.Add(System.TimeSpan.FromSeconds(ABVariables.FACEBOOK_LOGIN_PROMPT_POPUP_COOLDOWN.Value)), true);

		base.show(placement_alias, placement_id);
	}

	private void on_login_click_listener()
	{
		remove_button_listeners();
		on_click("LoginButton");
	}

	private void on_logout_click_listener()
	{
		remove_button_listeners();
		on_click("LogoutButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// The dismiss event is shared by every popup, so other popups closing must be ignored
		// here.
		if(!(popup is PopupFacebookInfo))
		{
			return;
		}

		remove_button_listeners();
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}

	private void remove_button_listeners()
	{
		PopupFacebookInfo.on_login_click_event -= on_login_click_listener;
		PopupFacebookInfo.on_logout_click_event -= on_logout_click_listener;
	}
}
