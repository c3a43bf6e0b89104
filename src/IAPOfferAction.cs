using UnityEngine;

/// <summary>
/// One thing an IAPOffer grants. A kind of action is known by its IAPOfferActionName and set up from
/// the offer's data by initialize; unlock_from_purchase grants it for a paid purchase.
/// </summary>
public abstract class IAPOfferAction : MonoBehaviour {
	/// <summary>Takes the action's value from the offer's data; false when the value is not usable.</summary>
	public abstract bool initialize(string val);

	public abstract void unlock_from_purchase();
}
