/*
 * Offers a power-up in return for watching a video. show_if_pending needs no active popup or
 * tutorial, no queued pre-level power-ups and a connection. It then clears Pending and, if an
 * incent power-up exists, clears the queue and shows it. The watch button starts a video redirect
 * with this popup as requester, and on_web_redirect_complete reports the result to PowerUpManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPowerUpIncent : PopupBase
{
	[SerializeField] private Transform m_widget_attach;
	[SerializeField] private UILabel m_label_name;

	public static bool Pending { get; set; }

	public PowerUpBase PowerUp { get; private set; }

	public static event Action<PowerUpBase> on_watch_click_event;

	public static bool show_if_pending()
	{
		if (!Pending ||
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}

		if (MonoBehaviourSingleton<PowerUpManager>.Instance.NumPendingPreLevelPowerUps > 0 ||
			!NetworkStateManager.isConnected)
		{
			return false;
		}

		// Pending is spent even when no power-up is found, so the offer waits until
		// on_level_setup_complete_listener sets it again.
		Pending = false;

		PowerUpBase power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.get_incent_power_up();

		if (power_up == null)
		{
			return false;
		}

		MonoBehaviourSingleton<PowerUpManager>.Instance.dequeue_all();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpIncent>().show(power_up);

		return true;
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_auto_show_early()
	{
		Pending = true;
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
	}

	public void on_watch_click()
	{
		dismiss();

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data["Source"] = "PowerUpOffer";

		MonoBehaviourSingleton<PowerUpManager>.Instance.request_incent_power_up(PowerUp);
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.IncentPowerUp, string.Empty, additional_data);

		if (on_watch_click_event != null)
		{
			on_watch_click_event(PowerUp);
		}
	}

	public override bool on_web_redirect_complete(int points = 0)
	{
		// Any nonzero point count is a success. Returning true stops PopupManager's fallback
		// handling.
		bool success = (points != 0);
		MonoBehaviourSingleton<PowerUpManager>.Instance.incent_video_successful(success);
		return success;
	}

	public void show(PowerUpBase power_up)
	{
		PowerUp = power_up;
		show();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// PowerUp keeps its last value between shows of the cached popup, so a plain show()
		// dismisses only if none was ever set.
		if (PowerUp == null)
		{
			dismiss();
			return;
		}

		m_label_name.text = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PowerUp.PlayerResourceType];
		UIHelper.attach_widget(PowerUp, m_widget_attach);
	}
}
