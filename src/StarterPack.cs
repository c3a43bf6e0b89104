using System;

/// <summary>
/// The starter pack: the gem pack of variant StarterPack among ProductManager's products, offered
/// until the player has bought it once.
/// </summary>
public static class StarterPack {
	public static ProductIAPCurrencyPremium Product {
		get {
			ProductIAPCurrencyPremium[] packs = ProductManager.Instance.GetComponentsInChildren<ProductIAPCurrencyPremium>(true);
			return Array.Find(packs, x => x.ProductVariant == ProductIAPCurrencyPremium.Variant.StarterPack);
		}
	}

	public static bool IsAvailable {
		get {
			ProductIAPCurrencyPremium product = Product;
			return product != null && product.NumPurchases == 0;
		}
	}
}
