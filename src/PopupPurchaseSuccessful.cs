/*
 * Confirms a completed purchase and animates its reward. One show overload takes IAP products and
 * the other takes standard resource products. Each fills its matching widget and records a
 * resource type and a total amount. on_show_start then blocks input while FlyoffManager plays
 * flyoffs for that amount, and unblocks it after the returned delay. During a gem sale, qualifying
 * premium-currency offers also grant a bonus at show time.
 */
using System;
using UnityEngine;
using System.Linq;

public class PopupPurchaseSuccessful : PopupBase
{
	#region Serialized
	[SerializeField]
	private WidgetProductIAP m_widget_product_iap;

	[SerializeField]
	private WidgetProductPlayerResource m_widget_product_player_resource;

	[SerializeField]
	private Transform m_flyoff_origin;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	private ProductIAP m_product_iap;
	private ProductStandardPlayerResource m_product_player_resource;
	private int m_amount;
	/// <summary>
	/// Invalid means no flyoff. Both show overloads overwrite it.
	/// </summary>
	private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	#endregion

	#region Properties
	#endregion

	#region Public
	/// <summary>
	/// Sets the resource type and amount that on_show_start uses for the reward flyoffs; other IAP
	/// types have none (Invalid).
	/// </summary>
	public void show(ProductIAP product)
	{
		m_product_iap = product;
		// Reset here so the product and resource type from an earlier show cannot carry over.
		m_product_player_resource = null;
		m_player_resource_type = PlayerResourceType.Invalid;

		if (product is ProductIAPCurrencyPremium)
		{
			m_player_resource_type = PlayerResourceType.CurrencyPremium;
			m_amount = (m_product_iap as ProductIAPCurrencyPremium).Amount;
			// Gifts of the same resource are added to the shown amount.
			Array.ForEach(m_product_iap.Gifts, x => m_amount += x.get_amount(m_player_resource_type));

            // The bonus applies only to offers whose name contains one of these substrings, and
            // only while the gem sale is active.
            if (product.Offer.Name.Contains("CurrencyPremiumVariant") || product.Offer.Name.Contains("CurrencyPremiumSale"))
            {
                if (MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale))
                {
                    // Takes the first AB variable whose Name ends with the offer name; if none is
                    // found, there is no bonus.
                    ABVariableInt amount = Array.Find(ABVariables.GEM_SALE_EXTRA_GIFT_AMOUNTS, x => x.Name.EndsWith(product.Offer.Name));
                    if (amount != null)
                    {
                        int iap_amount = amount.Value;
                        m_amount += iap_amount;
                        // The bonus is granted here, at show time, and is also added to m_amount
                        // so the flyoff includes it.
                        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, iap_amount, PlayerResourceSource.IAP);
                    }
                }
            }
		}
		else if (product is ProductIAPLivesMax)
		{
			m_player_resource_type = PlayerResourceType.Lives;
			// The flyoff amount is the maximum number of lives, not the number gained.
			m_amount = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount_max(PlayerResourceType.Lives);
		}

		m_widget_product_iap.populate(m_product_iap);

		show();
	}

	/// <summary>
	/// Only the resource widget is populated here; m_widget_product_iap is left as it was.
	/// </summary>
	public void show(ProductStandardPlayerResource product)
	{
		m_product_iap = null;
		m_product_player_resource = product;

		m_player_resource_type = product.Amount.PlayerResourceType;
		m_amount = product.Amount.ChangeAmount;
		// Gift amounts of the same resource are added so the flyoff shows the full reward.
		Array.ForEach(m_product_player_resource.Gifts, x => m_amount += x.get_amount(m_player_resource_type));

		m_widget_product_player_resource.populate(m_product_player_resource);

		show();
	}
	#endregion

	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		// IAP types other than premium currency and max lives end here, with no flyoff and no
		// input lock.
		if (m_player_resource_type == PlayerResourceType.Invalid)
			return;

		disable_input(this);
		// The flyoffs are timed from the show tween's duration. The returned delay decides when
		// input comes back.
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, m_player_resource_type, m_amount, UIHelper.get_tween_duration(m_show_tweens), m_flyoff_origin);
		enable_input(this, delay);
	}
	#endregion
}
