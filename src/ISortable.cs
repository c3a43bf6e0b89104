/// <summary>
/// An entry of a sorted list (levels, kingdoms, scrollable list data): its place comes from its weight.
/// </summary>
public interface ISortable {
	/// <summary>The position of the entry when sorted by SortType.Weight; lower comes first.</summary>
	int SortWeight { get; }
}
