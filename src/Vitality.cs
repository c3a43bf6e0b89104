/// <summary>
/// How many hits a world object takes: the value of a number is its hit points, so (int)Vitality is
/// the full HP and Invulnerable (0) never loses any. VariantA and VariantB are placeholders that are
/// looked up in the A/B variables ("Type.VariantA") when read; they are negative so that no real HP
/// value can be taken for one. The level editor steps between Invalid + 1 and MAX_FLAGS - 1.
/// </summary>
public enum Vitality
{
	Invalid = -3,

	VariantA = -2,
	VariantB = -1,

	Invulnerable = 0,

	One = 1,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten,

	MAX_FLAGS
}
