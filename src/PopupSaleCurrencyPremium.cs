/*
 * Products popup that lists premium-currency IAPs on sale. It starts a countdown on show and takes
 * its remaining seconds from SaleCurrencyPremiumBase.
 */
using UnityEngine;

public class PopupSaleCurrencyPremium : PopupProducts
{
	#region Constants
	#endregion

	#region Serialized
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	#endregion

	#region Properties
	public static bool Pending { get; set; }
	#endregion

	#region Public
	public static bool show_if_pending()
	{
		// Unlike most popups here, this one also waits while any screen is active.
		if (Pending == false || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;
		// Pending is cleared and true is returned, but nothing is shown here.
		Pending = false;
		return true;
	}
	#endregion




	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();
		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumOnSale;
	}

	/// <summary>
	/// Overrides the base hook to set m_seconds from the sale's remaining time.
	/// </summary>
	protected override void fetch_seconds()
	{
		m_seconds = SaleCurrencyPremiumBase.TimeRemainingSeconds;
	}
	#endregion
}
