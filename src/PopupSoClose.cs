/*
 * A PopupOutOfBalls variant that, on each show, records the So Close popup as the gem shop entry
 * source and sets its own PlacementAlias for offerwall redirects.
 */
using UnityEngine;

public class PopupSoClose : PopupOutOfBalls
{
	#region Constants
	public const float OBJECTIVE_PERCENT = .9f;
	#endregion

	#region Serialized
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	#endregion

	#region Properties
	#endregion

	#region Public
	#endregion




	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

        Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.SoCloseOutOfBallsPopup;
        PlacementAlias = "OfferwallPopupSoClose";
	}
	#endregion
}
