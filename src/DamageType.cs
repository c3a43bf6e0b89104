/// <summary>
/// What dealt a hit to a world object; listeners tell kills apart by it (friendly fire scores no
/// points, the level celebration clears blocks without side effects).
/// </summary>
public enum DamageType
{
	Invalid = -1,

	Impact = 0,
	Projectile,
	Explosive,
	Unlock,
	FriendlyFire,
	LevelCelebration
}
