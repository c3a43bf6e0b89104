/// <summary>
/// Enum.GetValues lists Invalid (-1) last, so UnlockLevel and Invalid are the last two values;
/// keep UnlockLevel the highest.
/// </summary>
public enum LevelType
{
	Invalid = -1,

	DestroyAll = 0,
	DestroyTargets,
	RescueTargets,
	DestroyMinions,
	DestroyBoss,
	UnlockLevel
}
