/// <summary>
/// Names a DynamicWorldObjectTable: the objects marked with a variant may be swapped by dynamic
/// difficulty for an entry of that table.
/// </summary>
public enum DynamicWorldObjectTableVariant
{
	Invalid = -1,

	A = 0,
	B,
	C,
	D,
	E
}
