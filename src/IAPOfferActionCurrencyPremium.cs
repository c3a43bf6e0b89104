/*
 * Consumable IAP action granting premium currency: initialize accepts only a positive integer and
 * otherwise logs a warning, returns false and keeps the previous amount; a purchase adds that
 * amount with the IAP source.
 */
using UnityEngine;

[IAPOfferActionNameAttribute( "CurrencyPremium" )]
public class IAPOfferActionCurrencyPremium : IAPOfferActionConsumable
{
	[SerializeField]
	private int m_amount;

	public override bool initialize(string val)
	{
		int amount = 0;
		if (!int.TryParse(val, out amount) || amount <= 0)
		{
			Debug.LogWarning(this.name + " was given an invalid value: " + val);
			return false;
		}

		m_amount = amount;

		return true;
	}

	public override void unlock_from_purchase()
	{
		if (m_amount <= 0)
		{
			return;
		}

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, m_amount, PlayerResourceSource.IAP);
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}
