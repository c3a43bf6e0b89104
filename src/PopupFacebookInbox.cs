/*
 * Lists incoming requests and gifts and, on accept, answers or collects the selected ones. Plain
 * requests from friends are grouped by resource type and answered with one agreement request per
 * type, agreement replies give lives or unlock help, and mystery gifts are rolled against weighted
 * settings into m_gifts_to_award. All selected requests are then deleted, lives fly off at once,
 * and flyoff_coroutine pays the mystery gifts one type at a time before dismissing after the
 * longest flyoff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupFacebookInbox : PopupFacebookScrollable
{
	#region Mutators
	protected override void on_show_start()
	{
		base.on_show_start();
		
		// Both hold per-show state filled by on_accept_click, so they are reset before any new
		// accept.
		m_gifts_to_award.Clear();
		m_window_close_delay = 0f;
		
		bool has_data = m_scrollable_base.Data.Length > 0;
		NGUITools.SetActive(m_button_accept, has_data);
		NGUITools.SetActive(m_toggle_select_all, has_data);
		NGUITools.SetActive(m_display_give_gift_interface, !has_data);
	}
	#endregion
	
	#region Events
	/// <summary>
	/// Dismisses first, then routes: a logged-in user who can still send opens the gift sender, one
	/// at the limit sees the request limit popup, and anyone not logged in goes through connecting.
	/// </summary>
	public void on_send_gift_clicked()
	{
		dismiss();
		
		if (GCFacebookManager.Instance.IsLoggedIn)
		{
			if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_requests())
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookSendGifts>().show(
					"MysteryGift", PopupFacebookSendGifts.SendGiftsOrigin.GiftInbox, null);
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
	
	
	public void on_accept_click()
	{
		var requests_by_type = new Dictionary<PlayerResourceType, List<string>>(m_scrollable_base.Data.Length);
		var requests_to_delete = new List<GCFacebookRequest>(m_scrollable_base.Data.Length);
		int lives_to_award = 0;
		int mystery_gifts_to_award = 0;
				
		for (int i = 0; i < m_scrollable_base.Data.Length; i++)
		{
			var widget_data = m_scrollable_base.Data[i] as WidgetScrollableFacebook.WidgetData;
				
			if (!widget_data.IsSelected)
			{
				continue;
			}
			
			requests_to_delete.Add(widget_data.Request);
			
			PlayerResourceType player_resource_type = PlayerResourceType.Invalid;
			
			// An "Agreement" request is a friend's answer to our own request, and a mystery gift is a
			// friend's gift: both are collected here; the others are friends asking us and get an
			// agreement sent back.
			if (widget_data.Request.RequestType.Contains("Agreement") || widget_data.Request.RequestType.Contains("MysteryGift"))
			{
				// Removing "Agreement" leaves the resource name, so a Lives agreement resolves to
				// Lives; agreements for other types are deleted without a reward.
				var split = widget_data.Request.RequestType.Replace("Agreement", string.Empty);
				
				if (split.Contains("MysteryGift"))
				{
					mystery_gifts_to_award++;
					continue;
				}
					
				player_resource_type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(split);
				
				if (player_resource_type == PlayerResourceType.UnlockLevel)
				{
					MonoBehaviourSingleton<SocialManager>.Instance.add_unlock_friend(widget_data.Friend);
				}
				else if (player_resource_type == PlayerResourceType.Lives)
				{
					lives_to_award++;
				}
				
				continue;
			}

			
			// Friends asking for the same resource are gathered under one type, so a single
			// agreement request below answers them all.
			player_resource_type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(widget_data.Request.RequestType);
			List<string> ids = null;
			
			if (!requests_by_type.TryGetValue(player_resource_type, out ids))
			{
				ids = new List<string>(m_scrollable_base.Data.Length);
				requests_by_type[player_resource_type] = ids;
			}
			
			ids.Add(widget_data.Friend.Id);
		}
		
		foreach (var each_item in requests_by_type)
		{
			string request_confirmation_message = string.Format(StringDefinitions.AGREEMENTS_PLAYER_RESOURCE[each_item.Key],
				GCFacebookManager.Instance.CurrentUser.FullName);
			
			GCFacebookManager.Instance.send_app_request(request_confirmation_message, "Help me in Brick Breaker Hero!",
				"Agreement" + each_item.Key.ToString(), null, each_item.Value);
		}

		// Every selected request is deleted, whether collected or answered.
		GCFacebookManager.Instance.delete_app_request(requests_to_delete, false);
		
		if (lives_to_award > 0)
		{
			disable_input(this);
			// Lives are capped at the maximum: accepting 7 with a maximum of 5 adds 5, and their
			// flyoff time seeds m_window_close_delay.
			lives_to_award = Mathf.Min(lives_to_award, MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount_max(PlayerResourceType.Lives));
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.Lives, lives_to_award,
				PlayerResourceSource.Facebook);
			m_window_close_delay += MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(
				this, PlayerResourceType.Lives, lives_to_award, 0f, m_button_accept.transform);
		}
		
		award_mystery_gift(mystery_gifts_to_award);
		disable_input(this);
		StartCoroutine(flyoff_coroutine());
	}
	#endregion
	

	#region Gifts and Flyoffs
	/// <summary>
	/// Rolls each gift with Random.Range over the summed weights, whose upper bound is exclusive,
	/// and takes the first entry whose running total reaches the roll: weights 10 and 20 give the
	/// first entry for rolls 0 to 10 and the second for 11 to 29. An entry whose name is not a
	/// valid type does not stop the walk, so the next entry can take the roll.
	/// </summary>
	private void award_mystery_gift(int gifts_to_award)
	{
		int total_weight = 0;
		
		foreach (var each_item in ABVariables.MYSTERY_GIFT_WEIGHTS)
		{
			total_weight += each_item.Value.Value;
		}
		
		for (int i = 0; i < gifts_to_award; i++)
		{
			int random = UnityEngine.Random.Range(0, total_weight);
			int current_weight = 0;
	
			for (int j = 0; j < ABVariables.MYSTERY_GIFT_WEIGHTS.Count; j++)
			{
				var pair = ABVariables.MYSTERY_GIFT_WEIGHTS[j];
				current_weight += pair.Value.Value;
				
				if (random <= current_weight)
				{
					PlayerResourceType type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(pair.Key);
					
					if (type != PlayerResourceType.Invalid)
					{
						PowerUpBase power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(type);
						
						// A power-up not yet unlocked at the current progression is swapped for
						// premium currency, and j is set to 0 so the amount below is 1.
						if (power_up != null && MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex
							< power_up.RequiredProgressionIndex)
						{
							j = 0;
							type = PlayerResourceType.CurrencyPremium;
						}
						
						int gift_amount = 1;
						
						// The premium amount follows the entry's position: index 0 gives 1, index
						// 1 gives 3, any later index gives 5.
						if (type == PlayerResourceType.CurrencyPremium)
						{
							if (j == 0)
							{
								gift_amount = 1;
							}
							else if (j == 1)
							{
								gift_amount = 3;
							}
							else
							{
								gift_amount = 5;
							}
						}
						
						if (m_gifts_to_award.ContainsKey(type))
						{
							m_gifts_to_award[type] += gift_amount;
						}
						else
						{
							m_gifts_to_award[type] = gift_amount;
						}
						
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pays and shows each gift type in turn with 0.25 s between types, keeping the longest flyoff
	/// time, then dismisses after that time counted from the end of the loop.
	/// </summary>
	private IEnumerator flyoff_coroutine()
	{
		float delay = 0f;
		
		foreach (var each_type in m_gifts_to_award)
		{
			delay = 0f;
			
			if (each_type.Value == 0)
			{
				continue;
			}
			
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(each_type.Key, each_type.Value, PlayerResourceSource.Facebook);
			delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, each_type.Key, each_type.Value, 0f, m_button_accept.transform);
				
			if (delay > m_window_close_delay)
			{
				m_window_close_delay = delay;
			}
			
			yield return new WaitForSeconds(0.25f);
		}
		
		GameHelper.wait_to_call(this, dismiss, m_window_close_delay);
	}
	#endregion
	
	#region Overrides
	/// <summary>
	/// Keeps mystery gifts and requests whose type, with any "Agreement" removed, names a valid
	/// resource; nothing is fetched while hidden.
	/// </summary>
	protected override ISortable[] fetch_data()
	{
		if (!IsShowing)
		{
			return new ISortable[0];
		}
		
		var return_value = new List<WidgetScrollableFacebook.WidgetData>(GCFacebookManager.Instance.Requests.Count);
		
		for (int i = 0; i < GCFacebookManager.Instance.Requests.Count; i++)
		{
			GCFacebookRequest request = GCFacebookManager.Instance.Requests[i];
	
			string split = request.RequestType.Replace("Agreement", string.Empty);
			
			if (split.Contains("MysteryGift"))
			{
				return_value.Add(new WidgetScrollableFacebook.WidgetData(request));
				continue;
			}
			
			PlayerResourceType player_resource_type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(split);
					
			if (player_resource_type != PlayerResourceType.Invalid)
			{
				return_value.Add(new WidgetScrollableFacebook.WidgetData(request));
			}
		}
		
		return return_value.ToArray();
	}
	#endregion
	
	#region Members: Logic
	private float m_window_close_delay;
	private Dictionary<PlayerResourceType, int> m_gifts_to_award = new Dictionary<PlayerResourceType, int>();
	#endregion
	
	#region Members: Serialized
	[SerializeField] protected GameObject m_display_give_gift_interface;
	#endregion
}
