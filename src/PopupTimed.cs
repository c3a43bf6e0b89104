/*
 * Dismisses itself m_dismiss_delay seconds after each show, via GameHelper.wait_to_call.
 */
using UnityEngine;

public class PopupTimed : PopupBase
{
	#region Serialized
	[SerializeField]
	private float m_dismiss_delay;
	#endregion

	protected override void on_show_start()
	{
		base.on_show_start();

		GameHelper.wait_to_call(this, dismiss, m_dismiss_delay);
	}
}
