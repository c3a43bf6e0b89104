/// <summary>
/// Loot table groups. Each band counts up from its first value, and ScoreManager and
/// LevelCelebration step through the celebration bands with ++ (one variant per spare ball or per
/// explosion), so keep each band consecutive.
/// </summary>
public enum LootTableVariant
{
	Invalid = -1,

	A = 0,
	B,
	C,
	D,
	E,

	Celebration_Ball_A = 100,
	Celebration_Ball_B,
	Celebration_Ball_C,
	Celebration_Ball_D,
	Celebration_Ball_E,

	Celebration_Explosion_A = 200,
	Celebration_Explosion_B,
	Celebration_Explosion_C,
	Celebration_Explosion_D,
	Celebration_Explosion_E
}
