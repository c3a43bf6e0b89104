/*
 * Popup that adds nothing to PopupBase; all of its behavior is inherited.
 */
using UnityEngine;

public class PopupPowerUpTip : PopupBase
{
}
