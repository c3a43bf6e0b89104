/*
 * Pre-level power-up shop that tags its source and placement. It opens PopupLevelReady whenever it
 * starts dismissing.
 */
using UnityEngine;

public class PopupPowerUpPreLevel : PopupPowerUpProduct
{
	protected override void on_show_start()
	{
		base.on_show_start();

		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.PreLevelPowerupShop;
		PlacementAlias = "OfferwallPopupPowerUpPreLevel";
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
	}
}
