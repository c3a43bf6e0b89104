// Stand-in for the billing library's helper (store events, restore, sales). The store answers
// unpaid: there is no store on this device, so restoring purchases fails on the next frame, and
// the store's sale list (which comes from the store) is empty, so process_sales finds no active
// sale and IsSaleActive stays false.
using System;
using System.Collections.Generic;

public static class IAPHelper {
	static readonly List<IIAPSale> s_store_sales = new List<IIAPSale>();
	static IIAPSale s_active_sale;
	static string s_paid_sku;

	public static event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;
	public static event Action<string> on_purchase_initiated_event;
	public static event Action<string> OnRestoreTransactionsFailedEvent;
	public static event Action OnRestoreTransactionsFinishedEvent;

	public static bool IsSaleActive { get { return s_active_sale != null; } }

	/// <summary>Picks the store's current sale (the first listed) and reports a change.</summary>
	public static void process_sales() {
		IIAPSale sale = s_store_sales.Count > 0 ? s_store_sales[0] : null;
		if (sale == s_active_sale) { return; }
		IIAPSale old_sale = s_active_sale;
		s_active_sale = sale;
		on_active_sale_changed_event?.Invoke(old_sale, sale);
	}

	/// <summary>
	/// Asks the store to buy a product; the answer comes on the next frame and is unpaid, unless a
	/// test's own call to make_purchase_succeed_for_test named this product.
	/// </summary>
	public static void purchase(string sku, Action<bool> on_complete) {
		on_purchase_initiated_event?.Invoke(sku);
		bool paid = s_paid_sku == sku;
		s_paid_sku = null;
		ServiceRunner.next_frame(() => on_complete?.Invoke(paid));
	}

	/// <summary>For a test's own call only: the next purchase of this product is paid.</summary>
	public static void make_purchase_succeed_for_test(string sku) { s_paid_sku = sku; }

	public static void restore_transactions() {
		ServiceRunner.next_frame(() => { OnRestoreTransactionsFailedEvent?.Invoke("The store is not available."); });
	}
}
