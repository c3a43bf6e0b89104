/// <summary>
/// An offer action that grants something kept for good (a raised cap) once bought. When the store
/// reports an earlier purchase again (a restore, a reinstall), unlock_from_update grants it without a
/// new purchase.
/// </summary>
public abstract class IAPOfferActionEntitlement : IAPOfferAction {
	public abstract bool unlock_from_update();

	public abstract string get_entitlement_description();

	protected abstract bool is_entitlement_unlocked();
}
