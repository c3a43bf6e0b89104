/// <summary>
/// The kingdoms of the map; the names are also the keys of the per-kingdom AB values.
/// </summary>
public enum KingdomType
{
	Invalid = -1,

	Meadow = 0,
	Mushroom,
	Desert,
	Tundra,
	Fishing,
	Lava,
	Sky,
	Realm,
	ComingSoon
}
