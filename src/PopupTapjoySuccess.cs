/*
 * Reports premium currency earned through Tapjoy. The static PendingPoints holds an earned amount.
 * show_if_pending shows it when nonzero and no tutorial is active, then zeros it and clears
 * PopupTapjoyPending.Pending. On show, the label wording depends on the amount, and flyoffs play
 * with input locked. The click opens the offerwall again with this popup's placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTapjoySuccess : PopupBase
{
	#region Constants
	private const string PLACEMENT_OFFERWALL = "OfferwallPopupTapjoySuccess";
	#endregion

	#region Serialized
	[SerializeField]
	private Transform m_flyoff_origin;

	[SerializeField]
	private UILabel m_label_earned;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	public static event Action<PopupBase> on_tapjoy_clicked_event;
	#endregion

	#region Implementation
	private int m_points;
	#endregion

	#region Properties
	public static int PendingPoints { get; set; }
	#endregion

	#region Public
	public static bool show_if_pending()
	{
		// Unlike the other popups here, this one does not wait for other popups to close.
		if (PendingPoints == 0 || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;
		
		PopupTapjoySuccess popup = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoySuccess>();
		// Even without a popup instance, the points are cleared and true is returned.
		if(popup != null)
			popup.show(PendingPoints);

		PendingPoints = 0;
		// Clears any pending Tapjoy prompt once a success is reported.
		PopupTapjoyPending.Pending = false;
		return true;
	}

	public void on_tapjoy_click()
	{
		dismiss();
		Dictionary<string, string> contextual_info = new Dictionary<string,string>();
		contextual_info["Source"] = PLACEMENT_OFFERWALL;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyPremium, PLACEMENT_OFFERWALL, contextual_info);

		if(on_tapjoy_clicked_event != null)
			on_tapjoy_clicked_event(this);
	}

	public void show(int points)
	{
		m_points = points;
		show();
	}
	#endregion

	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		//set labels
		string earned_string = m_points > 1 ? "You earned {0}!" : "You earned a {0}!";
		m_label_earned.text = string.Format(earned_string, StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, m_points));

		//flyoffs
		//	stop input
		disable_input(this);

		//	resource flyoffs
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, m_points, 0f, m_flyoff_origin);

		//	resume input
		enable_input(this, delay);
	}
	#endregion
}
