using System;
using UnityEngine;

/// <summary>
/// Announces the gem sale with its remaining time; the button takes the player to the gem shop.
/// It closes when the sale ends.
/// </summary>
public class PopupGemSale : PopupBase
{
	public static event Action on_go_to_gem_shop_click_event;

	public void on_go_to_gem_shop_click()
	{
		dismiss();

		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.GemSalePopup;
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();

		if (on_go_to_gem_shop_click_event != null)
		{
			on_go_to_gem_shop_click_event();
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		StartCoroutine(timer_coroutine());

		// A popup shown again after being covered is subscribed once only.
		SaleManager.on_sale_change_event -= on_sale_change_listener;
		SaleManager.on_sale_change_event += on_sale_change_listener;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		SaleManager.on_sale_change_event -= on_sale_change_listener;
	}

	protected override void fetch_seconds()
	{
		m_seconds = MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(SaleManager.SaleType.GemSale);
	}

	private void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
	{
		if (which_sale != SaleManager.SaleType.GemSale)
		{
			return;
		}

		fetch_seconds();

		if (!is_sale_active)
		{
			dismiss();
		}
	}
}
