/*
 * Power-up shop that tags the gem shop entry source and offerwall placement.
 */
using UnityEngine;

public class PopupPowerUpPreLaunch : PopupPowerUpProduct
{
	protected override void on_show_start()
	{
		base.on_show_start();

		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.PreLaunchPowerupShop;
		PlacementAlias = "OfferwallPopupPowerUpPreLaunch";
	}
}
