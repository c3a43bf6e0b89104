/*
 * Popup with no behavior beyond PopupBase; prep_for_web_redirect shows it when offline.
 */
using UnityEngine;

public class PopupNoInternet : PopupBase
{

}
