using System;
using UnityEngine;

/// <summary>
/// Something the store sells: an IAP offer bought with money, or a player resource bought with gems.
/// Once paid for, a product grants what it holds, then its gifts (the GiftWithPurchase components on
/// it and its children); each purchase is counted in the save data under the product's name.
/// </summary>
public abstract class ProductBase : MonoBehaviour {
	private const string NUM_PURCHASES_SAVE_KEY_PREFIX = "ProductBase::NumPurchases::";

	/// <summary>Raised after a purchase has granted everything, gifts included.</summary>
	public static event Action<ProductBase> on_purchased_event;

	private GiftWithPurchase[] m_gifts;

	public GiftWithPurchase[] Gifts {
		get {
			if (m_gifts == null) { m_gifts = GetComponentsInChildren<GiftWithPurchase>(true); }
			return m_gifts;
		}
	}

	public int NumPurchases {
		get { return SaveSystem.get_int(NUM_PURCHASES_SAVE_KEY_PREFIX + name); }
		private set { SaveSystem.set_int(NUM_PURCHASES_SAVE_KEY_PREFIX + name, value); }
	}

	/// <summary>Grants what the product itself holds (its resources or its offer's actions).</summary>
	protected abstract void grant();

	/// <summary>
	/// Called once the product is paid for: grants the product, then each gift, counts the purchase and
	/// tells the listeners, which then see the gifts already granted.
	/// </summary>
	protected void complete_purchase() {
		grant();
		foreach (GiftWithPurchase gift in Gifts) {
			gift.activate();
		}

		NumPurchases = NumPurchases + 1;

		if (on_purchased_event != null) { on_purchased_event(this); }
	}
}
