/*
 * Offers to unlock the current locked level either by paying its price in premium currency or,
 * through Facebook, by asking friends. Each time it opens, it lays itself out by Facebook login
 * state, fills the friend widgets and starts the base popup's countdown. The countdown reads the
 * level lock's remaining time through fetch_seconds and recentres its label through
 * on_timer_changed.
 */
using UnityEngine;
 
public class PopupUnlockLevel : PopupBase
{
	[SerializeField] private UISprite m_background = null;
	[SerializeField] private UIAnchor m_display_anchor = null;
	[SerializeField] private GameObject m_display_friends = null;
	[SerializeField] private UILabel m_label_facebook = null;
	[SerializeField] private UILabel m_label_price = null;
	[SerializeField] private WidgetFacebookFriend[] m_widgets_friend = null;
	
	[SerializeField] private Vector2 m_background_height = Vector2.zero; // x - friend displaying; y - not friend displaying
	
	/// <summary>
	/// The checks run in order. Offline shows the no-internet popup, and an uninitialised Facebook
	/// manager does nothing at all. When logged in, the request popup for UnlockLevel opens, or the
	/// limit-reached popup if no more requests may be sent. Otherwise the connecting popup opens.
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
		
		if (GCFacebookManager.Instance.IsLoggedIn)
		{
			if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_requests())
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookRequest>().show(PlayerResourceType.UnlockLevel);
			}
			else
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookLimitReached>().show(false);
			}
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
		}
	}
	
	public void on_unlock_click()
	{
		// The lock's price is checked against the premium-currency balance. If it is enough, the
		// popup closes and the lock is unlocked; otherwise the premium-currency popup opens
		// instead.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.CurrencyPremium, MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.Price))
		{
			dismiss();
			MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.unlock();
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
		}
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		// Marks this popup as the last gem shop entry point, matching the PopupCurrencyPremium
		// path in on_unlock_click.
		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.UnlockLevelPopup;
		
		// The login state is read three times here, for the friend strip, the background height
		// and the button text, so all three always agree.
		NGUITools.SetActive(m_display_friends, GCFacebookManager.Instance.IsLoggedIn);
		m_background.height = Mathf.RoundToInt(GCFacebookManager.Instance.IsLoggedIn ? m_background_height.x : m_background_height.y);
		m_label_facebook.text = GCFacebookManager.Instance.IsLoggedIn ? "ask friends" : "connect";
		m_label_price.text = MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.Price.ToString("N0");
		m_display_anchor.enabled = true;
		
		// Widget i gets SocialManager's i-th unlock friend, so the number of widgets sets how many
		// friends are asked for.
		for (int i = 0; i < m_widgets_friend.Length; ++i)
		{
			m_widgets_friend[i].populate(MonoBehaviourSingleton<SocialManager>.Instance.get_unlock_friend(i));
		}
		
		StartCoroutine(timer_coroutine());
	}
	
	protected override void fetch_seconds()
	{
		// With no level lock the countdown gets zero seconds instead of a read through null.
		if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock == null)
		{
			m_seconds = 0;
			return;
		}
		
		m_seconds = MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds;
	}
	
	protected override void on_timer_changed()
	{
		base.on_timer_changed();
		
		// For example, a label 80 wide showing "12:34" gives 80 / 8 * 0.5 * 5 = 25, so the label
		// sits at x = -25.
		float offset = m_label_timer.width / 8.0f * .5f * m_label_timer.text.Length;
		m_label_timer.transform.localPosition = new Vector3(-offset, 0, 0); // Center widget the best we can, since there is no pivot center and chaning the widget pivot creates issues with local position
	}
}
