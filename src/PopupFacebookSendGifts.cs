using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a gift request (a mystery gift) to the friends the player selects. Opened for one friend,
/// only that friend starts selected.
/// </summary>
public class PopupFacebookSendGifts : PopupFacebookScrollable
{
	/// <summary>
	/// Where the player opened the gifts from.
	/// </summary>
	public enum SendGiftsOrigin
	{
		Invalid,
		GiftInbox,
		GiftPopup
	}

	/// <summary>
	/// Raised with the origin and the number of friends a gift was sent to.
	/// </summary>
	public static event Action<SendGiftsOrigin, int> on_gifts_sent_event;

	private string m_request_type = string.Empty;
	private SendGiftsOrigin m_origin = SendGiftsOrigin.Invalid;
	private GCFacebookFriend m_friend;

	/// <summary>
	/// The request type, origin and friend are set before the show, which lists the friends.
	/// </summary>
	public void show(string request_type, SendGiftsOrigin origin, GCFacebookFriend friend)
	{
		m_request_type = request_type;
		m_origin = origin;
		m_friend = friend;
		show();
	}

	/// <summary>
	/// A gift is sent as an answer ("Agreement"), which the friend's inbox collects.
	/// </summary>
	public void on_send_click()
	{
		List<string> selected_friend_ids = new List<string>(m_scrollable_base.Data.Length);

		foreach (ISortable data in m_scrollable_base.Data)
		{
			WidgetScrollableFacebook.WidgetData widget_data = data as WidgetScrollableFacebook.WidgetData;

			if (widget_data != null && widget_data.IsSelected)
			{
				selected_friend_ids.Add(widget_data.Friend.Id);
			}
		}

		dismiss();

		if (selected_friend_ids.Count == 0)
		{
			return;
		}

		string message = string.Format("{0} sent you a Mystery Gift!", GCFacebookManager.Instance.CurrentUser.FullName);
		GCFacebookManager.Instance.send_app_request(message, "A gift for you!", "Agreement" + m_request_type, null, selected_friend_ids);

		if (on_gifts_sent_event != null)
		{
			on_gifts_sent_event(m_origin, selected_friend_ids.Count);
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_friend == null)
		{
			return;
		}

		foreach (ISortable data in m_scrollable_base.Data)
		{
			WidgetScrollableFacebook.WidgetData widget_data = data as WidgetScrollableFacebook.WidgetData;

			if (widget_data != null)
			{
				widget_data.IsSelected = widget_data.Friend.Id == m_friend.Id;
			}
		}

		m_scrollable_base.refresh();
	}

	protected override ISortable[] fetch_data()
	{
		if (!IsShowing)
		{
			return new ISortable[0];
		}

		List<GCFacebookFriend> friends = MonoBehaviourSingleton<SocialManager>.Instance.get_available_friends("Agreement" + m_request_type);
		List<ISortable> data = new List<ISortable>(friends.Count);

		foreach (GCFacebookFriend friend in friends)
		{
			data.Add(new WidgetScrollableFacebook.WidgetData(friend));
		}

		return data.ToArray();
	}
}
