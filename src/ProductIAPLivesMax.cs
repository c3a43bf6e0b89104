using System;
using UnityEngine;

/// <summary>
/// The offer that doubles the lives cap for good. Its variants are price points; the A/B variable
/// LIVES_MAX_IAP_VARIANT names the one a player sees.
/// </summary>
public class ProductIAPLivesMax : ProductIAP {
	public enum Variant {
		Invalid = -1,
		A,
		B
	}

	[SerializeField] private Variant m_variant = Variant.Invalid;

	public Variant ProductVariant { get { return m_variant; } }

	/// <summary>The variant with that exact name ("A"), or Invalid for any other text.</summary>
	public static Variant get_product_variant(string variant_name) {
		Variant variant;
		if (!Enum.TryParse(variant_name, false, out variant) || !Enum.IsDefined(typeof(Variant), variant)) {
			return Variant.Invalid;
		}
		return variant;
	}
}
