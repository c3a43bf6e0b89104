/*
 * Shows a friend's portrait with their level, name and last played date, then offers to send them
 * a gift, checking connection, initialisation, login and request limit before opening the gift
 * sender for that friend.
 */
using UnityEngine;
using System;

public class PopupFacebookPortraitSendGifts : PopupBase
{
	#region Mutators
	public void show(LevelDefinition level, GCFacebookFriend friend)
	{
		m_label_level.text = level.DisplayIndex.ToString();
		m_label_name.text = friend.FullName;
		DateTime friend_time = friend.LastPlayedTime.ToLocalTime();
		// The time is converted to local time first, and the hour uses the 24-hour clock, so 9 pm
		// shows as 21:00.
		m_label_last_played_date.text = friend_time.ToString("MMMM dd, yyyy");	
		m_label_last_played_time.text = friend_time.ToString("HH:mm");
		m_label_friend_picture.populate(friend);
		m_displayed_friend = friend;
		show();
	}
	#endregion

	#region Input
	public void on_facebook_click()
	{
		// Unlike the later branches, an offline or uninitialised state leaves this popup open.
		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}
			
		if (!GCFacebookManager.Instance.IsInitialized)
		{
			return;
		}
		
		dismiss();
		
		if (GCFacebookManager.Instance.IsLoggedIn)
		{
			if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_requests())
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookSendGifts>().show(
					"MysteryGift", PopupFacebookSendGifts.SendGiftsOrigin.GiftPopup, m_displayed_friend);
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
	#endregion
	
	#region Members: Serialized
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UILabel m_label_level;
	[SerializeField] private UILabel m_label_last_played_date;
	[SerializeField] private UILabel m_label_last_played_time;
	[SerializeField] private WidgetFacebookFriend m_label_friend_picture;
	#endregion
	
	#region Membes: Logic
	/// <summary>
	/// Passed to the gift sender as its friend argument.
	/// </summary>
	private GCFacebookFriend m_displayed_friend;
	#endregion
}
