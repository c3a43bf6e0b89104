/*
 * Starts a login when shown and waits for the cloud save load to finish, then swaps itself for the
 * connected popup; a header or save state load failure, a login failure or the timeout swaps it
 * for a generic message instead. Each handler checks IsShowing, so whichever outcome comes first
 * wins and the later ones, including the timer, do nothing.
 */
using UnityEngine;

public class PopupFacebookConnecting : PopupBase
{
	#region Mutators
	protected override void on_show_start()
	{
		base.on_show_start();
		GCFacebookManager.Instance.login();
		GameHelper.wait_to_call(this, ()=>{on_login_failed_listener(string.Empty);}, m_time_out);
	}
	
	protected override void setup_listeners()
	{
		base.setup_listeners();
		BoACloudSaveManager.on_load_complete_event += on_cloud_save_load_complete_listener;
		GCCloudSaveManager.OnHeaderInfoLoadFailedEvent += on_cloud_save_header_failed_listener;
		GCCloudSaveManager.OnSaveStateLoadFailedEvent += on_cloud_save_save_state_failed_listener;
		GCFacebookManager.on_login_failed_event += on_login_failed_listener;
	}
	#endregion
	
	#region Events
	private void dismiss_on_failure(string message_00, string message_01)
	{
		if (IsShowing)
		{
			dismiss();
			// The detail is appended after a blank line only when non-empty, so the timeout, which
			// passes an empty string, shows only the first message.
			string display = message_00 + (string.IsNullOrEmpty(message_01) ? string.Empty : "\n\n" + message_01);
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, display, false);
		}
	}
	
	private void on_cloud_save_load_complete_listener(bool has_index_changed)
	{
		if (IsShowing)
		{
			dismiss();
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnected>().show();
		}
	}
	
	private void on_cloud_save_header_failed_listener(string message)
	{
		dismiss_on_failure("Problem with Cloud Save Header.", message);
	}
		
	private void on_cloud_save_save_state_failed_listener(string message)
	{
		dismiss_on_failure("Problem with Cloud Save State", message);
	}
		
	private void on_login_failed_listener(string message)
	{
		dismiss_on_failure("Problem logging into Facebook.\n\nPlease try again later.", message);	
	}
	#endregion
	
	#region Members: Serialized
	[SerializeField] private float m_time_out;
	#endregion
}
