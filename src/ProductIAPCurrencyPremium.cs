using UnityEngine;

/// <summary>
/// A pack of gems (and whatever its gifts hold) bought with money. Variants 1 to 6 are the shop's
/// packs, smallest first; a sale pack (IsOnSale) is the same variant offered while a gem sale runs;
/// variants from 101 on are the starter packs. Amount is the gems the pack's offer grants.
/// </summary>
public class ProductIAPCurrencyPremium : ProductIAP {
	public enum Variant {
		Invalid = -1,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		StarterPack = 101
	}

	[SerializeField] private Variant m_variant = Variant.Invalid;
	[SerializeField] private bool m_is_on_sale;

	public Variant ProductVariant { get { return m_variant; } }
	public bool IsOnSale { get { return m_is_on_sale; } }
	public int Amount { get { return Offer.get_num_consumables(); } }
}
