using System;
using UnityEngine;

/// <summary>
/// A gem sale as the store reports it (a sale of the billing library): while it is the store's active
/// sale, the shop offers the sale packs until EndDate. TimeRemainingSeconds counts down the active one,
/// and is 0 while no gem sale is active.
/// </summary>
public abstract class SaleCurrencyPremiumBase : IIAPSale {
	private static SaleCurrencyPremiumBase s_active_sale;

	static SaleCurrencyPremiumBase() {
		// A sale object is made before the store can report it, so this listens before the first report.
		IAPHelper.on_active_sale_changed_event += on_active_sale_changed_listener;
	}

	public static float TimeRemainingSeconds {
		get {
			if (s_active_sale == null) { return 0f; }
			return Mathf.Max(0f, (float)(s_active_sale.EndDate - DateTime.UtcNow).TotalSeconds);
		}
	}

	/// <summary>When the sale ends, in UTC.</summary>
	public abstract DateTime EndDate { get; }

	private static void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale) {
		s_active_sale = new_sale as SaleCurrencyPremiumBase;
	}
}
