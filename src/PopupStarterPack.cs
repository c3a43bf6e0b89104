/*
 * Fills its starter-pack widget from StarterPack.Product each time it is shown.
 */
using UnityEngine;

public class PopupStarterPack : PopupBase
{
	#region Serialized
	[SerializeField]
	private WidgetProductStarterPack m_widget_starter_pack;
	#endregion

	protected override void on_show_start()
	{
		base.on_show_start();
		m_widget_starter_pack.populate(StarterPack.Product);
	}

}
