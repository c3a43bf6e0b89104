/*
 * Shop popup for one power-up, set through show(power_up) before the base fetches products for it.
 * On show it fills the labels and widget and toggles the tapjoy display. Any power-up change while
 * it is showing dismisses it.
 */
using UnityEngine;

public class PopupPowerUpProduct : PopupProducts
{
	[SerializeField] protected GameObject m_display_tapjoy;
	[SerializeField] protected UILabel m_label_title;
	[SerializeField] protected UILabel m_label_description;
	[SerializeField] protected Transform m_widget_attach;

	/// <summary>
	/// Kept between shows of the cached popup; fetch_products and on_show_start both read it.
	/// </summary>
	protected PowerUpBase m_power_up;

	public void show(PowerUpBase power_up)
	{
		m_power_up = power_up;
		show();
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(m_power_up);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_label_title != null)
		{
			m_label_title.text = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_power_up.PlayerResourceType];
		}

		if (m_label_description != null)
		{
			m_label_description.text = StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_power_up.PlayerResourceType];
		}

		UIHelper.attach_widget(m_power_up, m_widget_attach);

		bool show_tapjoy_display = LevelManager.Instance.CurrentProgressionIndex >= ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value && ABVariables.TAPJOY_IMPULSE_BUTTON_AVAILABILITY.Value;
		NGUITools.SetActive(m_display_tapjoy, show_tapjoy_display);
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
	}

	private void on_player_resource_power_up_changed_listener(PlayerResourceType player_resource_type, int amount, int delta, PlayerResourceSource source)
	{
		if (!this.IsShowing)
		{
			return;
		}

		PowerUpBase power_up = PowerUpManager.Instance.get_power_up(player_resource_type);

		// A gain toggles the power-up unless it is already queued; a loss only dismisses.
		if (delta > 0 && !PowerUpManager.Instance.is_queued(power_up))
		{
			PowerUpManager.Instance.toggle_power_up(power_up);
		}

		dismiss();
	}
}
