/// <summary>
/// Which look of a world object's visual definition is used; Invalid falls back to the first
/// variant the definition has.
/// </summary>
public enum VisualVariant
{
	Invalid = -1,

	A = 0,
	B,
	C,
	D
}
