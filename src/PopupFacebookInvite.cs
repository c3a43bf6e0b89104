/*
 * Popup that adds no behaviour of its own to PopupBase.
 */
using UnityEngine;

public class PopupFacebookInvite : PopupBase
{

}
