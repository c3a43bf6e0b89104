using System;
using UnityEngine;

/// <summary>
/// A store offer bought with money: its gems (for a gem pack) and its price. Buying goes to the
/// store, which answers later.
/// </summary>
public class WidgetProductIAP : WidgetProductBase
{
	public static event Action<WidgetProductIAP> on_purchase_click_event;

	public ProductIAP Product
	{
		get { return Data as ProductIAP; }
	}

	public override void populate(ProductBase product)
	{
		base.populate(product);

		if (Product == null)
		{
			return;
		}

		ProductIAPCurrencyPremium currency_premium = Product as ProductIAPCurrencyPremium;

		if (m_label_amount != null)
		{
			m_label_amount.text = currency_premium != null ? StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, currency_premium.Amount) : string.Empty;
		}

		m_label_price.text = string.Format("${0:0.00}", Product.Price);
	}

	public override void on_purchase_click()
	{
		if (Product == null)
		{
			return;
		}

		if (on_purchase_click_event != null)
		{
			on_purchase_click_event(this);
		}

		Product.purchase();
	}
}
