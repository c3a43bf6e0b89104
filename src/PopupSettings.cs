/*
 * Settings panel. The notification and vibration buttons flip static Main flags and replay their
 * tweens to match. The link buttons pass serialized strings to UIManager.open_url. The quit button
 * closes this popup and opens PopupQuitGame. update_buttons runs on show, on the login callback
 * and after each toggle, and the version label is filled on show.
 */
using System;
using UnityEngine;

public class PopupSettings : PopupBase
{

	#region Constants
	#endregion

	#region Serialized
	[SerializeField]
	private UILabel m_label_version_number;

	/// <summary>
	/// Played in reverse while the setting is on and forward while it is off.
	/// </summary>
	[SerializeField]
	private UITweener m_tween_notifications;

	[SerializeField]
	private UITweener m_tween_vibration;

	/// <summary>
	/// Passed unchanged to open_url, like the URL fields below.
	/// </summary>
	[SerializeField]
	private string m_feedback_email;

	[SerializeField]
	private string m_privacy_url;

	[SerializeField]
	private string m_terms_of_service_url;

	[SerializeField]
	private string m_tips_hints_url;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	#endregion

	#region Public
	public static event Action on_feedback_click_event;
	#endregion




	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		update_buttons();

		m_label_version_number.text = StringDefinitions.build_version_number();
	}

	/// <summary>
	/// Refreshes the buttons again after a login.
	/// </summary>
	protected override void on_login_listener()
	{
		base.on_login_listener();
		update_buttons();
	}
	#endregion

	public void on_notifications_click()
	{
		Main.NotificationsOn = !Main.NotificationsOn;
		update_buttons();
	}

	public void on_vibration_click()
	{
		Main.VibrationOn = !Main.VibrationOn;
		update_buttons();
	}

	public void on_feedback_click()
	{
        // The event fires after the URL request.
        MonoBehaviourSingleton<UIManager>.Instance.open_url(m_feedback_email);
		if (on_feedback_click_event != null)
			on_feedback_click_event();
	}

	public void on_privacy_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_privacy_url);
	}
	
	public void on_terms_of_service_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_terms_of_service_url);
	}
	
	public void on_tips_hints_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_tips_hints_url);
	}
	
	public void on_quit_click()
	{
		// This popup closes before the quit confirmation opens.
		dismiss();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitGame>().show();
	}
	#region Implementation
	/// <summary>
	/// On maps to PlayReverse and off to PlayForward, so a tween's forward end shows the off state.
	/// </summary>
	private void update_buttons()
	{
		if (Main.NotificationsOn)
			m_tween_notifications.PlayReverse();
		else
			m_tween_notifications.PlayForward();

		if (Main.VibrationOn)
			m_tween_vibration.PlayReverse();
		else
			m_tween_vibration.PlayForward();
	}
	#endregion
}
