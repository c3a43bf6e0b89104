using UnityEngine;

/// <summary>
/// One entry of a scrollable list (UIScrollableBase): it shows one datum, or hides itself when
/// given none.
/// </summary>
public abstract class WidgetScrollable : MonoBehaviour
{
	/// <summary>
	/// The datum shown, or null.
	/// </summary>
	public abstract ISortable Data { get; }

	public abstract void populate(object data);

	/// <summary>
	/// Shows the datum's current state again.
	/// </summary>
	public abstract void refresh();
}
