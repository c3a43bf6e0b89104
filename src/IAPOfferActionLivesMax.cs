/*
 * Entitlement that doubles the lives cap: a purchase sets the maximum to twice the ABVariables
 * base and adds that many lives, e.g. base 5 gives a cap of 10 plus 10 lives.
 */
using UnityEngine;

[IAPOfferActionNameAttribute( "MaxLives" )]
public class IAPOfferActionLivesMax : IAPOfferActionEntitlement
{
	public static event System.Action on_unlock_from_update_event;

	public override bool initialize(string val)
	{
		return true;
	}

	public override void unlock_from_purchase()
	{
		int new_max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2;
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.set_amount_max(PlayerResourceType.Lives, new_max, PlayerResourceSource.IAP);
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.Lives, new_max, PlayerResourceSource.IAP);
	}

	public override bool unlock_from_update()
	{
		// An update does nothing when the purchase is already recorded; otherwise it raises the
		// cap and adds lives only if the current cap is below the doubled value, then raises the
		// event and returns true.
		if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedMaxLivesIAP)
		{
			return true;
		}

		int new_max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2;
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount_max(PlayerResourceType.Lives) < new_max)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.set_amount_max(PlayerResourceType.Lives, new_max, PlayerResourceSource.IAPEntitlement);
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.Lives, new_max, PlayerResourceSource.IAPEntitlement);
		}

		if (on_unlock_from_update_event != null)
		{
			on_unlock_from_update_event();
		}
		return true;
	}

	public override string get_entitlement_description()
	{
		return string.Format("Double Your Max Lives From {0} to {1}!", ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value, ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2);
	}

	protected override bool is_entitlement_unlocked()
	{
		return MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedMaxLivesIAP;
	}
}
