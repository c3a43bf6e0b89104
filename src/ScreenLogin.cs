/*
 * The title screen. It offers Facebook connection, restoring purchases, settings and the secondary
 * social login, and shows the number of stars earned. refresh sets button visibility by platform
 * and login state, and login-result listeners call it again. Restore and Google Play Games
 * listeners are added per attempt and removed on either outcome.
 */
using UnityEngine;

public class ScreenLogin : ScreenBase
{
	[SerializeField] private UIButton m_button_facebook = null;
	[SerializeField] private UIButton m_button_restore = null;
	[SerializeField] private UILabel m_star_label = null;
	[SerializeField] private GameObject m_game_center_buttons = null;
	[SerializeField] private GameObject m_google_play_games_buttons = null;
	
	public void on_facebook_info_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInfo>().show();
	}
	
	/// <summary>
	/// Unlike the unlock popup, this path only ever opens the connecting popup.
	/// </summary>
	public void on_facebook_click()
	{
		if (!NetworkStateManager.isConnected) 
		{ 
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}
		
		if (!GCFacebookManager.Instance.IsInitialized) 
		{ 
			return; 
		}
		
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
	}
	
	public void on_play_click()
	{
		dismiss();
	}
	
	/// <summary>
	/// Both listeners are added before the restore starts. Each handler removes both, so one click
	/// leads to exactly one result popup.
	/// </summary>
	public void on_restore_click()
	{
		IAPHelper.OnRestoreTransactionsFailedEvent += store_kit_restore_transactions_failed_event;
		IAPHelper.OnRestoreTransactionsFinishedEvent += store_kit_restore_transactions_finished_event;
		IAPHelper.restore_transactions();
	}
	
	public void on_settings_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().show();
	}
	
	/// <summary>
	/// Outside iOS and Amazon, a player not logged in to Google Play Games is logged in first. Only
	/// a failed login shows a message; otherwise the secondary social popup opens.
	/// </summary>
	public void on_secondary_social_click()
	{
		if (!Platforms.IsiOS && !Platforms.IsAmazon && !GCGooglePlayGamesManager.Instance.IsLoggedIn)
		{
			GCGooglePlayGamesManager.on_login_complete_event += on_secondary_login_complete_listener;
			GCGooglePlayGamesManager.on_login_failed_event += on_secondary_login_failed_listener;
			GCGooglePlayGamesManager.Instance.login();
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSecondarySocial>().show();
		}
	}
	
	/// <summary>
	/// Going back from this screen asks to quit and reports the back press as handled.
	/// </summary>
	public override bool navigate_backwards()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitGame>().show();
		return true;
	}
	
	public override void refresh()
	{
		base.refresh();
		NGUITools.SetActive(m_button_facebook, !GCFacebookManager.Instance.IsLoggedIn);
		NGUITools.SetActive(m_button_restore, Platforms.IsiOS);
		NGUITools.SetActive(m_google_play_games_buttons, !Platforms.IsiOS && !Platforms.IsAmazon);
		NGUITools.SetActive(m_game_center_buttons, GCGameCenterManager.IsLoggedIn);
		// For example, 40 tiers earned and a last-level DisplayIndex of 30 read as "40 / 90".
		m_star_label.text = string.Format("{0} / {1}", 
			MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned, 
			GameHelper.last(MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions).DisplayIndex * 3);
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		// The title music starts only after the delay that stop_music returns.
		float delay = MonoBehaviourSingleton<SoundManager>.Instance.stop_music(true, 0.0f);
		GameHelper.wait_to_call(this, delegate() { MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicTitleScreen, true, 0.0f, true); }, delay, false);
		refresh();
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();
		GCFacebookManager.on_login_complete_event += on_login_complete_listener;
		GCFacebookManager.on_login_failed_event += on_login_failed_listener;
		// The Game Center listener is added only on iOS.
		if (Platforms.IsiOS)
		{
			GCGameCenterManager.on_login_complete_event += on_game_center_login_complete_listener;
		}
	}
	
	private void on_login_complete_listener()
	{
		if (IsShowing)
		{
			refresh();
		}
	}
	
	private void on_login_failed_listener(string message)
	{
		if (IsShowing)
		{
			refresh();
		}
	}
	
	private void store_kit_restore_transactions_failed_event(string error)
	{
		IAPHelper.OnRestoreTransactionsFailedEvent -= store_kit_restore_transactions_failed_event;
		IAPHelper.OnRestoreTransactionsFinishedEvent -= store_kit_restore_transactions_finished_event;
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, "Failed to restore purchases.", false);
	}
	
	private void store_kit_restore_transactions_finished_event()
	{
		IAPHelper.OnRestoreTransactionsFailedEvent -= store_kit_restore_transactions_failed_event;
		IAPHelper.OnRestoreTransactionsFinishedEvent -= store_kit_restore_transactions_finished_event;
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchasesRestored>().show();
	}
	
	private void on_secondary_login_complete_listener()
	{
		clear_secondary_login_attempt_listeners();
	}
	
	private void on_secondary_login_failed_listener()
	{
		clear_secondary_login_attempt_listeners();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, "Could not log in, try again later.", false);
	}
	
	private void clear_secondary_login_attempt_listeners()
	{
		GCGooglePlayGamesManager.on_login_complete_event -= on_secondary_login_complete_listener;
		GCGooglePlayGamesManager.on_login_failed_event -= on_secondary_login_failed_listener;
	}
	
	/// <summary>
	/// Refreshes even while the screen is hidden, unlike the other login listeners.
	/// </summary>
	private void on_game_center_login_complete_listener()
	{
		refresh();
	}
}
