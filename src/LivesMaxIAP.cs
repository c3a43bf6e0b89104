using UnityEngine;

/// <summary>
/// This Offer lets the player perform a transaction to expand their Lives Max number permanently.
/// </summary>
public static class LivesMaxIAP
{
    /// <summary>
    /// This is null if we don't want to show this specific offer.
    /// </summary>
    public static ProductIAPLivesMax Product { get; private set; }
    /// <summary>
    /// The offer shows only if a variant product exists, it has not been bought yet, and the player
    /// has reached the configured progression index.
    /// </summary>
    public static bool IsAvailable
    {
        get
        {
            if (Product == null)
            {
                return false;
            }

            if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedMaxLivesIAP)
            {
                return false;
            }

            return MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.LIVES_MAX_IAP_RPI.Value;
        }
    }

    /// <summary>
    /// Call this after the A/B variables load. Until then Product stays null and IsAvailable stays
    /// false.
    /// </summary>
    public static void setup()
    {
        Product = fetch_product();
    }

    /// <summary>
    /// Returns the product for the variant this player should see.
    /// </summary>
    private static ProductIAPLivesMax fetch_product()
    {
        // An empty variant value turns the offer off for this player.
        if (string.IsNullOrEmpty(ABVariables.LIVES_MAX_IAP_VARIANT.Value))
            return null;

        ProductIAPLivesMax.Variant variant = ProductIAPLivesMax.get_product_variant(ABVariables.LIVES_MAX_IAP_VARIANT.Value);

        // An unrecognised variant name also turns the offer off.
        if (variant == ProductIAPLivesMax.Variant.Invalid)
            return null;

        ProductIAPLivesMax product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(variant);
        return product;
    }
}
// End of class: LivesMaxIAP
