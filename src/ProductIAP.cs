using UnityEngine;

/// <summary>
/// A product bought with money through the store: an IAPOffer on the same object says what buying it
/// grants. Price is the offer's list price in dollars. Nothing is granted unless the store answers that
/// the purchase was paid for.
/// </summary>
public abstract class ProductIAP : ProductBase {
	[SerializeField] private float m_price;

	private IAPOffer m_offer;

	public IAPOffer Offer {
		get {
			if (m_offer == null) { m_offer = GetComponent<IAPOffer>(); }
			return m_offer;
		}
	}

	public float Price { get { return m_price; } }

	/// <summary>
	/// Asks the store to sell the offer (known to the store by its name). The store answers later: a
	/// paid purchase grants the product and shows what was bought; anything else grants nothing and
	/// tells the player the purchase failed.
	/// </summary>
	public void purchase() {
		IAPHelper.purchase(Offer.Name, on_store_answer);
	}

	/// <summary>What a paid purchase of this product does: grants it and its gifts.</summary>
	public void unlock_from_purchase() {
		complete_purchase();
	}

	private void on_store_answer(bool paid) {
		if (!paid) {
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchaseFailed>().show();
			return;
		}

		unlock_from_purchase();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchaseSuccessful>().show(this);
	}

	protected override void grant() {
		Offer.unlock_from_purchase();
	}
}
