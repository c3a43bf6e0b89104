/*
 * Holds a serialized list of resource grants bundled with a purchase. It can add entries, total
 * one resource type, estimate the bundle's value through ProductManager's price per premium
 * currency unit, and hand every entry to PlayerResourceManager. Entries of the same type are never
 * merged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftWithPurchase : MonoBehaviour
{
    [SerializeField]
    private List<PlayerResourceChangeData> m_resources;

    /// <summary>
    /// Select all the Power Up data.
    /// </summary>
    public List<PlayerResourceChangeData> PowerUps
    {
        get
        {
            // Enum values above 100 count as power-ups, and appraise uses the same test.
            return m_resources.FindAll(x => (int)x.PlayerResourceType > 100);
        }
    }

    public void add_amount(PlayerResourceType resource_type, int amount)
    {
        m_resources.Add(new PlayerResourceChangeData(resource_type, amount));
    }

    public int get_amount(PlayerResourceType resource_type)
    {
        int result = 0;

        foreach (PlayerResourceChangeData data in m_resources)
        {
            if (data.PlayerResourceType == resource_type)
            {
                // Duplicate entries of one type are summed, and a type with no entries gives 0.
                result += data.ChangeAmount;
            }
        }

        return result;
    }

    public float appraise()
    {
        float result = 0.0f;

        float exchange_rate = MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_premium();

        foreach (PlayerResourceChangeData entry in m_resources)
        {
            if(entry.PlayerResourceType == PlayerResourceType.CurrencyPremium)
            {
                result += entry.ChangeAmount * exchange_rate;
            }
            else if((int)entry.PlayerResourceType > 100)
            {
                PowerUpBase power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(entry.PlayerResourceType);
                // A power-up adds the price of the first product listed for it, times the rate.
                // The entry's ChangeAmount is not used.
                result += MonoBehaviourSingleton<ProductManager>.Instance.get_products(power_up)[0].Price.ChangeAmount * exchange_rate;
            }
        }

        return result;
    }

    public void activate()
    {
        foreach (PlayerResourceChangeData resource in m_resources)
        {
            // Nothing is removed after granting, so a second call grants every entry again.
            MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource, PlayerResourceSource.IAP);
        }
    }
}
// End of class: GiftWithPurchase
