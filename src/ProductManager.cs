using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's catalogue: every product is a child of this object (made from the prefab ProductManager).
/// Lists and lookups give products in the order of their variants, smallest first.
/// </summary>
public class ProductManager : MonoBehaviourSingleton<ProductManager> {
	private ProductBase[] m_products = new ProductBase[0];

	/// <summary>The shop's regular gem packs: neither the sale packs nor the starter packs.</summary>
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremium { get; private set; } = new ProductIAPCurrencyPremium[0];

	/// <summary>The gem packs offered while a gem sale runs.</summary>
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremiumOnSale { get; private set; } = new ProductIAPCurrencyPremium[0];

	/// <summary>True once the player has paid for any product with money; payers see no interstitials.</summary>
	public bool HasPurchasedProductIAP {
		get { return Array.Exists(m_products, x => x is ProductIAP && x.NumPurchases > 0); }
	}

	public bool HasPurchasedMaxLivesIAP {
		get { return Array.Exists(m_products, x => x is ProductIAPLivesMax && x.NumPurchases > 0); }
	}

	/// <summary>
	/// Runs once the A/B variables are known: gathers the products, sorts the gem packs, and lets the
	/// lives max offer pick its variant's product.
	/// </summary>
	public void setup() {
		m_products = GetComponentsInChildren<ProductBase>(true);

		List<ProductIAPCurrencyPremium> regular = new List<ProductIAPCurrencyPremium>();
		List<ProductIAPCurrencyPremium> on_sale = new List<ProductIAPCurrencyPremium>();
		foreach (ProductBase product in m_products) {
			ProductIAPCurrencyPremium pack = product as ProductIAPCurrencyPremium;
			if (pack == null || pack.ProductVariant >= ProductIAPCurrencyPremium.Variant.StarterPack) { continue; }

			if (pack.IsOnSale) { on_sale.Add(pack); }
			else { regular.Add(pack); }
		}

		regular.Sort((x, y) => ((int)x.ProductVariant).CompareTo((int)y.ProductVariant));
		on_sale.Sort((x, y) => ((int)x.ProductVariant).CompareTo((int)y.ProductVariant));
		ProductsIAPCurrencyPremium = regular.ToArray();
		ProductsIAPCurrencyPremiumOnSale = on_sale.ToArray();

		LivesMaxIAP.setup();
	}

	/// <summary>The products that sell the resource, by tier.</summary>
	public ProductStandardPlayerResource[] get_products(PlayerResourceType player_resource_type) {
		List<ProductStandardPlayerResource> products = new List<ProductStandardPlayerResource>();
		foreach (ProductBase product in m_products) {
			ProductStandardPlayerResource standard = product as ProductStandardPlayerResource;
			if (standard != null && standard.Amount.PlayerResourceType == player_resource_type) { products.Add(standard); }
		}

		products.Sort((x, y) => ((int)x.ProductVariant).CompareTo((int)y.ProductVariant));
		return products.ToArray();
	}

	public ProductStandardPlayerResource[] get_products(PowerUpBase power_up) {
		return get_products(power_up.PlayerResourceType);
	}

	/// <summary>The tier of the resource, or null when none is sold.</summary>
	public ProductStandardPlayerResource get_product(PlayerResourceType player_resource_type, ProductStandardPlayerResource.Variant variant) {
		return Array.Find(get_products(player_resource_type), x => x.ProductVariant == variant);
	}

	/// <summary>The lives max offer at that price point, or null when there is none.</summary>
	public ProductIAPLivesMax get_product(ProductIAPLivesMax.Variant variant) {
		foreach (ProductBase product in m_products) {
			ProductIAPLivesMax lives_max = product as ProductIAPLivesMax;
			if (lives_max != null && lives_max.ProductVariant == variant) { return lives_max; }
		}
		return null;
	}

	/// <summary>
	/// What one gem costs in dollars at the regular rate: the smallest regular pack's price over its
	/// gems (0.99 for 10 gems gives 0.099). 0 when there is no such pack.
	/// </summary>
	public float calculate_price_per_currency_premium() {
		if (ProductsIAPCurrencyPremium.Length == 0) { return 0f; }

		ProductIAPCurrencyPremium pack = ProductsIAPCurrencyPremium[0];
		return pack.Amount > 0 ? pack.Price / pack.Amount : 0f;
	}
}
