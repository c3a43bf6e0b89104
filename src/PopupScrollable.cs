/*
 * Base for popups whose content is a scrollable list. Awake finds the UIScrollableBase on the same
 * GameObject and sets it up with the subclass's data. Input toggles are forwarded to that
 * component.
 */
using UnityEngine;

public abstract class PopupScrollable : PopupBase
{
	#region Implementation
	protected UIScrollableBase m_scrollable_base;
	#endregion

	#region Implementation
	#endregion

	#region Overrides
	/// <summary>
	/// Called once, from Awake; its result goes straight into setup.
	/// </summary>
	protected abstract ISortable[] fetch_data();

	protected override void toggle_additional_input(bool available)
	{
		m_scrollable_base.toggle_additional_input(available);
	}

	protected override void Awake()
	{
		base.Awake();

		// Requires a UIScrollableBase on the same GameObject.
		m_scrollable_base = gameObject.GetComponent<UIScrollableBase>();
		m_scrollable_base.setup(this, fetch_data());
	}
	#endregion
}
