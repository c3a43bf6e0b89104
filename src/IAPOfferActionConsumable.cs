/// <summary>An offer action that grants something used up (gems) each time the offer is bought.</summary>
public abstract class IAPOfferActionConsumable : IAPOfferAction {
	/// <summary>How many consumables one purchase grants.</summary>
	public abstract int get_num_consumables();
}
