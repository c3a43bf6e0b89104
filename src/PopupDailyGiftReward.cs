/*
 * Shows the daily gift popup: it picks a gift, reveals it from a chest after a delay and awards
 * it, or, once enough daily gifts have been collected, first offers to double it through a web
 * redirect to a video. The popup is dismissed for the redirect while m_current_gift is kept, so
 * the next show resumes in show_from_web_redirect and reads WebRedirectSucceeded to award a
 * doubled or single reward. Every path ends in award_gift, which pays out, sets the next gift date
 * and clears m_current_gift.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDailyGiftReward : PopupBase
{
	#region Properties
	public static event Action on_daily_double_clicked_event;
	/// <summary>
	/// Raised with true when the user dismisses the double offer and with false when the popup
	/// returns from a redirect that did not succeed.
	/// </summary>
	public static event Action<bool> on_daily_double_failed_event;

	/// <summary>
	/// Stays true when show_if_pending declines to show, so a later call retries; it is cleared
	/// only once the popup is actually shown.
	/// </summary>
	public static bool Pending { get;  set;}
	/// <summary>
	/// Read only by show_from_web_redirect to choose the doubled or the single reward after a
	/// redirect; this class never sets it.
	/// </summary>
	public static bool WebRedirectSucceeded { get; set;}
	#endregion
	
	#region Mutators
	public static bool show_if_pending()
	{
		if (!PopupDailyGiftReward.Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}
		
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupDailyGiftReward>().show();
		PopupDailyGiftReward.Pending = false;
		return true;
	}
	#endregion
	
	#region Events
	/// <summary>
	/// A non-null m_current_gift here means the popup was dismissed for the double offer redirect
	/// without awarding, so it resumes that flow instead of drawing a new gift.
	/// </summary>
	protected override void on_show_start()
	{
		base.on_show_start();
		
		if (m_current_gift != null)
		{
			show_from_web_redirect();
			return;
		}
		
		m_current_gift = fetch_gift();
		
		if (m_current_gift == null)
		{
			dismiss();
			return;
		}
		
		// Input stays disabled until reveal_gift enables it for the double offer or award_gift
		// re-enables it after the flyoffs.
		disable_input(this);
		NGUITools.SetActive(m_display_button_ok, false);
		NGUITools.SetActive(m_display_chest, true);
		NGUITools.SetActive(m_display_icons, false);
		NGUITools.SetActive(m_display_gift, false);
		NGUITools.SetActive(m_display_double_offer, false);
		NGUITools.SetActive(m_display_double_success, false);
		NGUITools.SetActive(m_display_double_declined, false);
		NGUITools.SetActive(m_display_double_failure, false);
		
		// Only the chosen gift's display stays active; a gift built by fetch_first_gift reuses a
		// serialized gift's Display, so this comparison still matches it.
		Array.ForEach(m_gifts, (x)=> {NGUITools.SetActive(x.Display, x.Display == m_current_gift.Display);});
		set_reward_text(false);
		GameHelper.wait_to_call(this, ()=> {reveal_gift(m_current_gift);}, m_delay_reveal);
	}
	
	private void show_from_web_redirect()
	{
		if (m_current_gift == null)
		{
			dismiss();
			return;
		}
		
		NGUITools.SetActive(m_display_icons, true);
		Array.ForEach(m_gifts, (x)=> {NGUITools.SetActive(x.Display, x.Display == m_current_gift.Display);});
		
		if (PopupDailyGiftReward.WebRedirectSucceeded)
		{
			handle_video_success();
			return;
		}
		
		handle_video_decline_or_failure(false);
	}
		
	/// <summary>
	/// Back while the double offer is up counts as declining it: the single reward is awarded, and
	/// returning false skips the base navigation.
	/// </summary>
	public override bool navigate_backwards()
	{
		if (m_is_displaying_double_offer)
		{
			// The user has jumped out of the double prompt.
			on_double_reward_offer_dismiss();
			return false;
		}
		else if (!base.navigate_backwards())
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds one text for every reward label; a gift of 3 with double_reward true is rebuilt as 6
	/// before formatting, and an undoubled gift of 1 uses the resource display name instead of the
	/// number.
	/// </summary>
	private void set_reward_text(bool double_reward)
	{
		string display_rewards = string.Empty;
		
		if (double_reward)
		{
			PlayerResourceChangeData doubled_rewards = m_current_gift.PlayerResources;
		   	doubled_rewards = new PlayerResourceChangeData(doubled_rewards.PlayerResourceType, doubled_rewards.ChangeAmount * 2);
			
			// Have to set the display rewards string to the double rewards, because we can get icons.
			display_rewards = string.Format("You won {0}!", StringDefinitions.build_string(doubled_rewards));
		}
		else if (m_current_gift.PlayerResources.ChangeAmount == 1)
		{
			// The gems or lives display "a" instead of "1".
			display_rewards = string.Format("You won a {0}!", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_current_gift.PlayerResources.PlayerResourceType]);
		}
		else
		{
			display_rewards = string.Format("You won {0}!", StringDefinitions.build_string(m_current_gift.PlayerResources));
		}
		
		foreach (var each_label in m_label_rewards)
		{
			each_label.text = display_rewards;
		}
	}
	
	/// <summary>
	/// Below DAILY_GIFT_DOUBLING_DELAY collected gifts the reward is awarded at once; otherwise the
	/// double offer is shown and input is enabled so the user can choose.
	/// </summary>
	private void reveal_gift(Gift gift)
	{
		NGUITools.SetActive(m_display_chest, false);
		NGUITools.SetActive(m_display_icons, true);
		
		if (Statistics.NumDailyGiftCollected < ABVariables.DAILY_GIFT_DOUBLING_DELAY.Value)
		{
			NGUITools.SetActive(m_display_gift, true);
			NGUITools.SetActive(m_display_button_ok, true);
			UIHelper.play_tween(m_tween_gift_reveal);
			award_gift(false);
			return;
		}
	
		m_is_displaying_double_offer = true;
		play_show_tweens();
		NGUITools.SetActive(m_display_double_offer, true);
		NGUITools.SetActive(m_display_button_ok, false);
		enable_input(this);
	}
	
	/// <summary>
	/// Pays the gift, doubled when asked, and sets the next gift date to Main.LastConfirmedDate
	/// plus DAILY_GIFT_COOLDOWN seconds. Input returns after the reveal tween plus the flyoffs: a
	/// 0.5 s tween with a 0.2 s delay and flyoffs returning 1.3 s re-enable input after 2.0 s.
	/// </summary>
	private void award_gift(bool double_reward)
	{
		disable_input(this);
		
		PlayerResourceChangeData resource_changes = m_current_gift.PlayerResources;
			
		if (double_reward)
		{
			resource_changes = new PlayerResourceChangeData(resource_changes.PlayerResourceType, resource_changes.ChangeAmount * 2);
		}
		
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource_changes, PlayerResourceSource.DailyGift);
		PopupDailyGift.DateGiftReady = Main.LastConfirmedDate.AddSeconds(ABVariables.DAILY_GIFT_COOLDOWN.Value);
		float flyoff_delay = m_tween_gift_reveal.duration + m_tween_gift_reveal.delay;
		flyoff_delay += MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, resource_changes.PlayerResourceType, resource_changes.ChangeAmount, flyoff_delay, m_flyoff_origin_icons);
		GameHelper.wait_to_call(this, ()=>{enable_input(this);}, flyoff_delay);
		// Clearing the gift marks it as awarded, so the next show draws a fresh one instead of
		// resuming a redirect.
		m_current_gift = null;
	}

	/// <summary>
	/// m_current_gift is not cleared here, which lets the next on_show_start resume in
	/// show_from_web_redirect; it must still be set when the metadata below is built.
	/// </summary>
	public void on_double_reward_offer_click()
	{
		dismiss();
		var click_metadata = new Dictionary<string, string>();
		click_metadata["Source"] = "DailyReward";
		click_metadata["Resource"] = m_current_gift.PlayerResources.PlayerResourceType.ToString();
		

		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(
			this, 
			WebRedirectDestination.VideoProvider,
			WebRedirectSource.DailyGift,
			string.Empty,
			click_metadata); 

		if (on_daily_double_clicked_event != null)
		{
			on_daily_double_clicked_event();
		}

		m_is_displaying_double_offer = false;
	}
	
	public void on_double_reward_offer_dismiss()
	{
		play_show_tweens();
		handle_video_decline_or_failure(true);
		m_is_displaying_double_offer = false;
	}
	
	private void handle_video_success()
	{
		NGUITools.SetActive(m_display_double_offer, false);
		NGUITools.SetActive(m_display_double_success, true);
		NGUITools.SetActive(m_display_double_declined, false);
		NGUITools.SetActive(m_display_double_failure, false);	
		NGUITools.SetActive(m_display_button_ok, true);
		
		set_reward_text(true);
		award_gift(true);
	}
	
	private void handle_video_decline_or_failure(bool declined)
	{
		NGUITools.SetActive(m_display_double_offer, false);
		NGUITools.SetActive(m_display_double_success, false);
		NGUITools.SetActive(m_display_double_declined, declined);
		NGUITools.SetActive(m_display_double_failure, !declined);	
		NGUITools.SetActive(m_display_button_ok, true);
		
		if (on_daily_double_failed_event != null)
		{
			on_daily_double_failed_event(declined);
		}
		
		set_reward_text(false);
		award_gift(false);
	}
	#endregion

	#region Helpers: Gifts
	/// <summary>
	/// The very first gift comes from DAILY_GIFT_FIRST_REWARD when that setting parses; otherwise,
	/// and for every later gift, one is drawn from m_gifts by Weight.
	/// </summary>
	private Gift fetch_gift()
	{
		Gift return_gift = null;
		
		if (Statistics.NumDailyGiftCollected == 0)
		{
			return_gift = fetch_first_gift();
		}
		
		if (return_gift == null)
		{
			return_gift = WeightedObjectHelper.get_random_weighted_entry(m_gifts);
		}
		
		return return_gift;
	}
	
	/// <summary>
	/// Expects a count and a resource type name separated by a space, such as "4 &lt;type&gt;", and
	/// returns null on fewer than two parts, a non-numeric count, an invalid type or no serialized
	/// gift to borrow from. For premium currency a count of 4 picks Gem3, being at least 3 but
	/// below 5. The result keeps the parsed count, not the base gift's amount.
	/// </summary>
	private Gift fetch_first_gift()
	{
		var split_args = ABVariables.DAILY_GIFT_FIRST_REWARD.Value.Split(' ');
		
		if (split_args.Length < 2)
		{
			return null;
		}
		
		int num_rewards = 0;
		
		if (!int.TryParse(split_args[0], out num_rewards))
		{
			return null;
		}
		
		PlayerResourceType type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(split_args[1]);
		
		if (type == PlayerResourceType.Invalid)
		{
			return null;
		}
		
		Gift base_gift = null;
		
		if (type == PlayerResourceType.CurrencyPremium)
		{
			if (num_rewards >= 5)
			{
				base_gift = Array.Find(m_gifts, (x)=> {return x.GiftType == GiftType.Gem5;});
			}
			else if (num_rewards >= 3)
			{
				base_gift = Array.Find(m_gifts, (x)=> {return x.GiftType == GiftType.Gem3;});
			}
			else
			{
				base_gift = Array.Find(m_gifts, (x)=> {return x.GiftType == GiftType.Gem1;});
			}
		}
		else
		{
			base_gift = Array.Find(m_gifts, (x)=> {return x.PlayerResources.PlayerResourceType == type;});
		}
		
		if (base_gift == null)
		{
			return null;
		}
		
		return new Gift(base_gift.GiftType, new PlayerResourceChangeData(type, num_rewards), base_gift.Display);
	}
	#endregion
	
	#region Members: Serialized
	[SerializeField] private UILabel[] m_label_rewards;
	[SerializeField] private Transform m_flyoff_origin_icons;
	[SerializeField] private GameObject m_display_icons;
	[SerializeField] private GameObject m_display_button_ok;
	[SerializeField] private GameObject m_display_chest;
	[SerializeField] private GameObject m_display_gift;
	[SerializeField] private GameObject m_display_double_offer;
	[SerializeField] private GameObject m_display_double_success;
	[SerializeField] private GameObject m_display_double_declined;
	[SerializeField] private GameObject m_display_double_failure;
	[SerializeField] private UITweener m_tween_gift_reveal;
	[SerializeField] private float m_delay_reveal;
	[SerializeField] private Gift[] m_gifts;
	#endregion
	
	#region Members: Logic
	private Gift m_current_gift;
	private bool m_is_displaying_double_offer;
	#endregion
	
	#region Helper Classes
	/// <summary>
	/// Unity serializes enum fields by numeric value, and LightningBall is pinned to 7 so the
	/// values skip 6; renumbering would change what existing serialized gifts load as.
	/// </summary>
	private enum GiftType
	{
		Invalid = -1,
		Gem1,
		Gem3,
		Gem5,
		ExplosiveBarrel,
		Fireball,
		LevelBalls,
		LightningBall = 7,
		MagnetPaddle,
		MeteorStorm
	}
	
	[Serializable]
	private class Gift : IWeightedObject
	{
		public Gift(GiftType gift_type, PlayerResourceChangeData player_resources, GameObject display)
		{
			m_gift_type = gift_type;
			m_player_resources = player_resources;
			m_display = display;
		}

		public GiftType GiftType
		{
			get
			{
				return m_gift_type;
			}
		}
		
		public PlayerResourceChangeData PlayerResources
		{
			get
			{
				return m_player_resources;
			}
		}
		
		public GameObject Display
		{
			get
			{
				return m_display;
			}
		}
		
		/// <summary>
		/// Weight for the weighted random pick in fetch_gift, read per gift type from the AB
		/// settings; Invalid and any unlisted type weigh 0.
		/// </summary>
		public int Weight
		{
			get
			{
				switch (m_gift_type)
				{
				case GiftType.Gem1:
					return ABVariables.DAILY_GIFT_WEIGHT_GEM_1.Value;
				case GiftType.Gem3:
					return ABVariables.DAILY_GIFT_WEIGHT_GEM_3.Value;
				case GiftType.Gem5:
					return ABVariables.DAILY_GIFT_WEIGHT_GEM_5.Value;
				case GiftType.ExplosiveBarrel:
					return ABVariables.DAILY_GIFT_WEIGHT_EXPLOSIVE_BARREL.Value;
				case GiftType.Fireball:
					return ABVariables.DAILY_GIFT_WEIGHT_FIREBALL.Value;
				case GiftType.LevelBalls:
					return ABVariables.DAILY_GIFT_WEIGHT_LEVEL_BALLS.Value;
				case GiftType.LightningBall:
					return ABVariables.DAILY_GIFT_WEIGHT_LIGHTNING_BALL.Value;
				case GiftType.MagnetPaddle:
					return ABVariables.DAILY_GIFT_WEIGHT_MAGNET_PADDLE.Value;
				case GiftType.MeteorStorm:
					return ABVariables.DAILY_GIFT_WEIGHT_METEOR_STORM.Value;
				default:
					return 0;
				}
			}
		}
		
		[SerializeField] GiftType m_gift_type = GiftType.Invalid;
		[SerializeField] private PlayerResourceChangeData m_player_resources;
		[SerializeField] private GameObject m_display;
	}
	#endregion
}
