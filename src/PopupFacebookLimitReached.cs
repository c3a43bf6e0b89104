/*
 * Tells the user that the invite or the request limit is reached, showing the matching display
 * and, when a timer label exists, counting down to that count's reset.
 */
using System;
using UnityEngine;

public class PopupFacebookLimitReached : PopupBase
{
	#region Mutators
	/// <summary>
	/// The flag must be set before show() so on_show_start and fetch_seconds read it.
	/// </summary>
	public void show(bool is_app_invite)
	{
		m_is_app_invite = is_app_invite;
		show();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		
		NGUITools.SetActive(m_display_max_invite, m_is_app_invite);
		NGUITools.SetActive(m_display_max_request, !m_is_app_invite);

		if (m_label_timer != null)
		{
			StartCoroutine(timer_coroutine());
		}
	}
	
	protected override void fetch_seconds()
	{
		TimeSpan remaining_time;
		
		if (m_is_app_invite)
		{
			remaining_time = MonoBehaviourSingleton<SocialManager>.Instance.TimeToInviteCountReset;
		}
		else
		{
			remaining_time = MonoBehaviourSingleton<SocialManager>.Instance.TimeToRequestCountReset;
		}
		
		m_seconds = (float)remaining_time.TotalSeconds;
	}
	#endregion
	
	#region Members: Serialized
	[SerializeField] private GameObject m_display_max_invite;
	[SerializeField] private GameObject m_display_max_request;
	#endregion
	
	#region Members: Logic
	private bool m_is_app_invite;
	#endregion
}
