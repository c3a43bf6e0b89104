/*
 * Offers level-ball products once the last ball is launched. Declining by button or by back
 * navigation leads to PopupLevelLose. Buying the first product activates the power-ups gifted with
 * it and dismisses the popup. The tapjoy display replaces the default one when progression and an
 * AB flag allow it and it is assigned.
 */
using UnityEngine;

public class PopupOutOfBalls : PopupProducts
{
	[SerializeField] private GameObject m_display_default;
	[SerializeField] private GameObject m_display_tapjoy;

	protected override void on_show_start()
	{
		base.on_show_start();

		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.OutOfBallsPopup;
		PlacementAlias = "OfferwallPopupOutOfBalls";
	}

	public void on_decline_click()
	{
		dismiss();

		decline_product();
	}

	public override bool navigate_backwards()
	{
		// The lose popup opens only when the base accepted the back navigation.
		if (!base.navigate_backwards())
		{
			return false;
		}

		decline_product();

		return true;
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(PlayerResourceType.LevelBalls);
	}

	protected override void fetch_widgets_product()
	{
		bool show_tapjoy_display = LevelManager.Instance.CurrentProgressionIndex >= ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value && ABVariables.TAPJOY_IMPULSE_BUTTON_AVAILABILITY.Value && m_display_tapjoy != null;

		NGUITools.SetActive(m_display_default, !show_tapjoy_display);
		NGUITools.SetActive(m_display_tapjoy, show_tapjoy_display);

		base.fetch_widgets_product();
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		ProductBase.on_purchased_event += on_purchase_listener;
	}

	private void decline_product()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelLose>().show();
	}

	private void on_purchase_listener(ProductBase product)
	{
		if (!this.IsShowing)
		{
			return;
		}

		// Only the first product counts; other purchases leave the popup open.
		if (product != m_products[0])
		{
			return;
		}

		foreach(GiftWithPurchase gift in product.Gifts)
		{
			foreach(PlayerResourceChangeData data in gift.PowerUps)
			{
				PowerUpBase power_up = PowerUpManager.Instance.get_power_up(data.PlayerResourceType);

				if (power_up != null)
				{
					power_up.activate();
				}
			}
		}

		dismiss();
	}
}
