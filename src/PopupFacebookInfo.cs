/*
 * Shows the login or the logout button from the current login state and posts cloud save data on
 * show; each click raises its static event, dismisses, then logs out or opens the connecting
 * popup.
 */
using System;
using UnityEngine;

public class PopupFacebookInfo : PopupBase
{
	#region Properties
	public static event Action on_login_click_event;
	public static event Action on_logout_click_event;
	#endregion
	
	#region Events
	public void on_login_click()
	{
		if (on_login_click_event != null)
		{
			on_login_click_event();
		}

		dismiss();
		
		// Offline users get the no-internet popup, and an uninitialised manager ends the click
		// with this popup already dismissed.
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
	
	public void on_logout_click()
	{
		if (on_logout_click_event != null)
		{
			on_logout_click_event();
		}
		
		dismiss();
		GCFacebookManager.Instance.logout();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		NGUITools.SetActive(m_button_login, !GCFacebookManager.Instance.IsLoggedIn);
		NGUITools.SetActive(m_button_logout, GCFacebookManager.Instance.IsLoggedIn);
		BoACloudSaveManager.post();
	}
	#endregion

	#region Members: Serialized
	[SerializeField] private UIButton m_button_login;
	[SerializeField] private UIButton m_button_logout;
	#endregion
}
