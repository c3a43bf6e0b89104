/*
 * Shows the lives count with a countdown to the next life, and lets the player ask friends for
 * lives. On show, and on each change to lives while the popup is showing, refresh redraws the
 * count. It restarts the countdown unless lives are full, in which case it clears the timer label.
 */
using UnityEngine;

/// <summary>
/// The player's lives and the time to the next one, with the products that refill them and the
/// request that asks friends for lives.
/// </summary>
public class PopupLives : PopupProducts
{
	[SerializeField] private UILabel m_label_lives;

	public void on_facebook_click()
	{
		// Checks run in order: no connection shows the no-internet popup, and an uninitialized
		// Facebook manager does nothing. A logged-out player is sent to connect. Otherwise the
		// request popup opens if requests can still be sent, or else the limit popup.
		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}

		if (!GCFacebookManager.Instance.IsInitialized)
		{
			return;
		}

		if (!GCFacebookManager.Instance.IsLoggedIn)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
		}
		else if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_requests())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookRequest>().show(PlayerResourceType.Lives);
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookLimitReached>().show(false);
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.LivesPopup;
		PlacementAlias = "OfferwallPopupLives";

		refresh();
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(PlayerResourceType.Lives);
	}

	protected override void fetch_seconds()
	{
		// With full lives there is nothing to wait for, so 5/5 gives 0 seconds, while 3/5 gives
		// the seconds until the next life.
		m_seconds = MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(PlayerResourceType.Lives) ? 0f : MonoBehaviourSingleton<PlayerResourceManager>.Instance.SecondsUntilLifeReady;
	}

	/// <summary>
	/// A life is ready: unlike the base, the popup stays and counts to the next one.
	/// </summary>
	protected override void on_timer_complete()
	{
		refresh();
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		// The handler is added on top of the base listeners and ignores changes while the popup is
		// hidden.
		PlayerResource.on_lives_changed_event += on_player_resource_lives_changed_listener;
	}

	private void refresh()
	{
		PlayerResourceManager player_resource_manager = MonoBehaviourSingleton<PlayerResourceManager>.Instance;
		m_label_lives.text = string.Format("{0}/{1}", player_resource_manager.get_amount(PlayerResourceType.Lives), player_resource_manager.get_amount_max(PlayerResourceType.Lives));

		if (!player_resource_manager.is_amount_maxed(PlayerResourceType.Lives))
		{
			StartCoroutine(timer_coroutine());
		}
		else if (m_label_timer != null)
		{
			m_label_timer.text = string.Empty;
		}
	}

	private void on_player_resource_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		if (IsShowing)
		{
			refresh();
		}
	}
}
