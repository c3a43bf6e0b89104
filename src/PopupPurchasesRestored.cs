using UnityEngine;

/// <summary>
/// Inherits all behaviour from PopupBase.
/// </summary>
public class PopupPurchasesRestored : PopupBase
{
}
