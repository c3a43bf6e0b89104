/*
 * Decides whether the invite popup may appear and, when it is shown, opens the app invite request
 * and closes once that request reports completion or failure. can_show requires four things: no
 * popup or tutorial is active, sending invites is allowed, the cooldown has expired, and
 * progression has reached the threshold. show subscribes two static listeners, opens the request,
 * records the invite source and restarts the cooldown. Either listener unsubscribes both and calls
 * dismiss, so only the first result is handled.
 */
using System;
using System.Collections.Generic;
using CoreTech;
using GameCore;

public class InternalInterstitialPopupFacebookInvite : InternalInterstitial
{
	private const string DATE_UNTIL_CAN_SHOW_KEY = "ScreenMap::FacebookAutoInviteCooldown";

	public override string Identifier { get { return "PopupFacebookInviteNative"; } }

	public static DateTime DateUntilCanShow { get { return TimerManager.get_target_date(DATE_UNTIL_CAN_SHOW_KEY); } }
	public static float SecondsUntilCanShow { get { return (float)TimerManager.get_time_remaining(DATE_UNTIL_CAN_SHOW_KEY).TotalSeconds; } }
	
	/// <summary>
	/// Calls are dropped from builds where neither UNITY_EDITOR nor DEBUG is defined.
	/// </summary>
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

		if(!SocialManager.Instance.can_send_invites())
		{
			return false;
		}

		// Check cooldown.
		if (SecondsUntilCanShow > 0)
		{
			return false;
		}

		// Progression gate: with a threshold of 5, an index of 4 returns false and an index of 5
		// passes.
		if(LevelManager.Instance.CurrentProgressionIndex < ABVariables.FACEBOOK_INVITE_POPUP_RPI.Value)
		{
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id)
	{
		// The listeners are attached before the request is opened, so a result raised during that
		// call is still caught. The events are static, so they hold this instance until
		// remove_listeners runs.
		GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
		GCFacebookManager.on_app_invite_failed_event += on_app_invite_failed_listener;
		GCFacebookManager.Instance.show_app_invite_request("Come play Brick Breaker Hero with me!", "Come play Brick Breaker Hero with me!", "AppInvite", null);
		SocialManager.LastPlaceInviteWasClicked = SocialManager.InviteSource.WorldMapPopup;

		// We set the cooldown here in case the popup is exited before the actual invite dialog pops up or somehow they don't hit send
		TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
        TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, System.DateTime.UtcNow.Add(System.TimeSpan.FromSeconds(ABVariables.FACEBOOK_INVITE_POPUP_COOLDOWN.Value)), true);

		base.show(placement_alias, placement_id);
	}

	private void on_app_invite_completed_listener(List<string> friend_ids, string app_request_type)
	{
		remove_listeners();
		dismiss();
	}

	private void on_app_invite_failed_listener(string error_string)
	{
		remove_listeners();
		dismiss();
	}

	private void remove_listeners()
	{
		GCFacebookManager.on_app_invite_completed_event -= on_app_invite_completed_listener;
		GCFacebookManager.on_app_invite_failed_event -= on_app_invite_failed_listener;
	}
}
