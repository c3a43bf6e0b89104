/// <summary>
/// Which of the state machines a WorldObjectAIDefinition offers an enemy runs; Invalid falls back
/// to the first one.
/// </summary>
public enum AIVariant
{
	Invalid = -1,

	A = 0,
	B,
	C
}
