using UnityEngine;

/// <summary>
/// A player resource (level balls, a power-up) sold for another one, gems: Price is what the player
/// pays, Amount what they get. Variants are the tiers of one resource, listed in their order.
/// </summary>
public class ProductStandardPlayerResource : ProductBase {
	/// <summary>The tier; its number is the tier's (One is "Tier1" in the metrics).</summary>
	public enum Variant {
		Invalid = -1,
		One = 1,
		Two = 2,
		Three = 3
	}

	[SerializeField] private Variant m_variant = Variant.Invalid;
	[SerializeField] private PlayerResourceChangeData m_amount;
	[SerializeField] private PlayerResourceChangeData m_price;

	public Variant ProductVariant { get { return m_variant; } }
	public PlayerResourceChangeData Amount { get { return m_amount; } }
	public PlayerResourceChangeData Price { get { return m_price; } }

	/// <summary>
	/// Takes the price and grants the product. False, with nothing taken or granted, when the player
	/// cannot pay the whole price.
	/// </summary>
	public bool purchase() {
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(m_price, PlayerResourceSource.Shop)) {
			return false;
		}

		complete_purchase();
		return true;
	}

	protected override void grant() {
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_amount, PlayerResourceSource.Shop);
	}
}
