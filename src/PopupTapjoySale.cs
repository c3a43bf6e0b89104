/*
 * Tapjoy sale popup with a countdown. On show it starts the timer and subscribes to
 * SaleManager.on_sale_change_event, and on dismiss it unsubscribes. The listener refreshes the
 * remaining time for the Tapjoy sale and dismisses when that sale ends. The click dismisses and
 * redirects to the offerwall with this popup's placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTapjoySale : PopupBase
{
	#region Constants
    private const string PLACEMENT_OFFERWALL_POPUP_TAPJOY_SALE = "OfferwallPopupTapjoySale";
	#endregion

	#region Serialized
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	public static event Action<PopupBase> on_tapjoy_clicked_event;
	#endregion

	#region Implementation
	#endregion

	#region Properties
	#endregion

	#region Public
	#endregion




	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		StartCoroutine(timer_coroutine());

		// Paired with the removal in on_dismiss_start; each show adds one handler.
		SaleManager.on_sale_change_event += on_sale_change_listener;
	}

	protected override void fetch_seconds()
	{
		// Overrides the base hook to set m_seconds from SaleManager's display time for the Tapjoy
		// sale.
		m_seconds = MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(SaleManager.SaleType.TapjoySale);
	}

	public void on_tapjoy_click()
	{
		dismiss();
		Dictionary<string, string> contextual_info = new Dictionary<string,string>();
		contextual_info["Source"] = PLACEMENT_OFFERWALL_POPUP_TAPJOY_SALE;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyPremium, PLACEMENT_OFFERWALL_POPUP_TAPJOY_SALE, contextual_info);

		if(on_tapjoy_clicked_event != null)
			on_tapjoy_clicked_event(this);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		SaleManager.on_sale_change_event -= on_sale_change_listener;
	}
	#endregion




	private void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
	{
		// Changes to other sale types are ignored.
		if (which_sale != SaleManager.SaleType.TapjoySale)
			return;

		fetch_seconds();
		// An ended sale dismisses the popup, which also unsubscribes this listener.
		if (!is_sale_active)
			dismiss();
	}
}
