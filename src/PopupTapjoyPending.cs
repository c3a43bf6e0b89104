/*
 * Offers the Tapjoy offerwall. A static Pending request is shown by show_if_pending unless
 * IsSuppressed, a saved flag, is set. That flag is set on dismiss when the toggle is checked. The
 * tapjoy click dismisses, redirects with a fixed placement and raises a static event.
 * PopupProducts reads IsSuppressed to decide whether to open this popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTapjoyPending : PopupBase
{
	#region Constants
	private const string SUPPRESSED_SAVE_KEY = "PopupTapjoyPending::Suppressed";
    private const string PLACEMENT_OFFERWALL = "OfferwallPopupTapjoyPending";
	#endregion

	#region Serialized
	[SerializeField]
	private UIToggle m_toggle;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	public static event Action<PopupBase> on_tapjoy_clicked_event;
	#endregion

	#region Implementation
	#endregion

	#region Properties
	public static bool Pending { get; set; }
	/// <summary>
	/// Read from SaveSystem on every access; only this class can set it.
	/// </summary>
	public static bool IsSuppressed
	{
		get { return SaveSystem.get_bool(SUPPRESSED_SAVE_KEY, false); }
		private set { SaveSystem.set_bool(SUPPRESSED_SAVE_KEY, value); }
	}
	#endregion

	#region Public
	public static bool show_if_pending()
	{
		if (Pending == false || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;
		// Cleared before the suppression check, so a suppressed request is dropped rather than
		// retried.
		Pending = false;

		if (IsSuppressed)
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoyPending>().show();
		return true;
	}

	public void on_tapjoy_click()
	{
		// Dismissing first lets on_dismiss_start save the toggle before the redirect.
		dismiss();
		Dictionary<string, string> contextual_info = new Dictionary<string,string>();
		contextual_info["Source"] = PLACEMENT_OFFERWALL;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyPremium, PLACEMENT_OFFERWALL, contextual_info);

		if(on_tapjoy_clicked_event != null)
			on_tapjoy_clicked_event(this);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// An unchecked toggle never clears a saved suppression.
		if (m_toggle.value)
			IsSuppressed = true;
	}
	#endregion
}
