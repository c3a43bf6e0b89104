/*
 * Base for popups that list products. On show it collects the WidgetProductBase children of
 * m_widget_product_parent in sorted order and asks the subclass for m_products. It then pairs
 * widgets and products by index. A Tapjoy click either opens PopupTapjoyPending or redirects to
 * the offerwall, and then raises a static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PopupProducts : PopupBase
{
	#region Serialized
	[SerializeField]
	protected Transform m_widget_product_parent;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	/// <summary>
	/// Static, so it is shared by every subclass; it is raised with the clicked popup after
	/// routing.
	/// </summary>
	public static event Action<PopupBase> on_tapjoy_clicked_event;
	#endregion

	#region Implementation
	protected ProductBase[] m_products;
	private WidgetProductBase[] m_widgets_product;
	#endregion

	#region Properties
	public string PlacementAlias { get; protected set; }
	#endregion

	#region Public
	public virtual void on_tapjoy_click()
	{
		// The pending popup opens only while the player has not suppressed it and the AB variable
		// is on; otherwise the redirect is tagged with this popup's PlacementAlias.
		if (!PopupTapjoyPending.IsSuppressed && ABVariables.TAPJOY_POPUP_PENDING.Value)
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoyPending>().show();
		else
		{
			Dictionary<string, string> contextual_info = new Dictionary<string,string>();
			contextual_info["Source"] = PlacementAlias;
			MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyPremium, PlacementAlias, contextual_info);
		}

		if(on_tapjoy_clicked_event != null)
			on_tapjoy_clicked_event(this);
	}

	/// <summary>
	/// Must assign m_products; on_show_start calls it after the widgets are fetched.
	/// </summary>
	protected abstract void fetch_products();

	protected virtual void fetch_widgets_product()
	{
		m_widgets_product = GameHelper.get_sorted_components_in_direct_children<WidgetProductBase>(m_widget_product_parent, false);
	}
	#endregion

	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		fetch_widgets_product();
		fetch_products();

		// Iterates over widgets, not products: products beyond the widget count are never shown,
		// and spare widgets are hidden. For example, 3 widgets and 2 products fill two widgets and
		// hide the third.
		for (int i = 0; i < m_widgets_product.Length; i++)
		{
			if (GameHelper.is_index_valid(m_products, i))
				m_widgets_product[i].populate(m_products[i]);
			else
				NGUITools.SetActive(m_widgets_product[i], false);
		}
	}
	#endregion
}
