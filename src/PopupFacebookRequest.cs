/*
 * Lists friends available for one resource type and sends the selected ones a request for it.
 * show(type) sets m_player_resource_type before showing, and the request type sent is the bare
 * type name, which the inbox answers with "Agreement" plus that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupFacebookRequest : PopupFacebookScrollable
{
	#region Mutators
	public void show(PlayerResourceType player_resource_type)
	{
		m_player_resource_type = player_resource_type;
		show();
	}
	#endregion
	
	#region Input
	public void on_request_click()
	{
		// Collects the ids of the selected rows; the message is built from the sender's full name
		// through REQUESTS_PLAYER_RESOURCE for the type.
		List<string> selected_friend_ids = new List<string>(m_scrollable_base.Data.Length);
		
		for (int i = 0; i < m_scrollable_base.Data.Length; i++)
		{
			var widget_data  = m_scrollable_base.Data[i] as WidgetScrollableFacebook.WidgetData;
			
			if (!widget_data.IsSelected)
			{
				continue;
			}
			
			selected_friend_ids.Add(widget_data.Friend.Id);
		}
		
		string request_confirmation_message = string.Format(StringDefinitions.REQUESTS_PLAYER_RESOURCE[m_player_resource_type],
			GCFacebookManager.Instance.CurrentUser.FullName);
		
		GCFacebookManager.Instance.send_app_request(request_confirmation_message, "Help me in Brick Breaker Hero!",
			m_player_resource_type.ToString(), null, selected_friend_ids);
		dismiss();
	}
	#endregion
	
	#region Overrides
	protected override ISortable[] fetch_data()
	{
		// Empty while hidden; otherwise one row per friend that SocialManager reports as available
		// for this type.
		if (!IsShowing)
		{
			return new ISortable[0];
		}
		
		var friends = MonoBehaviourSingleton<SocialManager>.Instance.get_available_friends(m_player_resource_type.ToString());
		var return_value = new List<WidgetScrollableFacebook.WidgetData>(friends.Count);
		
		for (int i = 0; i < friends.Count; i++)
		{
			return_value.Add(new WidgetScrollableFacebook.WidgetData(friends[i]));
		}
		
		return return_value.ToArray();
	}
	#endregion
	
	#region Members: Logic
	private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	#endregion
}
