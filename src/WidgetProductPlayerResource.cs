using UnityEngine;

/// <summary>
/// A player resource sold for gems. Buying takes the gems; without enough of them the gem shop
/// opens instead.
/// </summary>
public class WidgetProductPlayerResource : WidgetProductBase
{
	public ProductStandardPlayerResource Product
	{
		get { return Data as ProductStandardPlayerResource; }
	}

	public override void populate(ProductBase product)
	{
		base.populate(product);

		if (Product == null)
		{
			return;
		}

		m_label_amount.text = StringDefinitions.build_string(Product.Amount);
		m_label_price.text = Product.Price.ChangeAmount.ToString("N0");
	}

	public override void on_purchase_click()
	{
		if (Product == null)
		{
			return;
		}

		if (!Product.purchase())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
		}
	}
}
