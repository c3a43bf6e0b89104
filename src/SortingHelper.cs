using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sorts lists of ISortable entries in place.
/// </summary>
public static class SortingHelper {
	/// <summary>
	/// Orders the list by the given sort type: by weight, ascending, keeping the order of equal weights.
	/// SortType.None leaves the list as it is.
	/// </summary>
	public static void sort<T>(List<T> list, SortType sort_type) where T : ISortable {
		if (list == null || sort_type != SortType.Weight) { return; }
		List<T> sorted = list.OrderBy(x => x.SortWeight).ToList();
		list.Clear();
		list.AddRange(sorted);
	}
}
