namespace Retro
{
	/// <summary>
	/// Destruction visual effects, numbered in the ranges given by the existing comments; in the
	/// boss range each boss has a pair of values, its effect on an even number and its exit on the
	/// next odd one, such as 40 and 41.
	/// </summary>
	public enum VisualEffectMurderType
	{
		Invalid = -1,

		// 0 - 29
		Default = 0,
		Explosion_00 = 1,
		Explosion_01 = 2,
		SlimeMinion_00 = 3,
		SlimeMinion_01 = 4,
		SpiderMinion_00 = 5,
		FishingMinion_00 = 6,
		Stone_00 = 10,
		Stone_01 = 11,
		Spawner_00 = 20,
		Spawner_01 = 21,
		CloudBrick_00 = 22,

		// 30 - 39
		Switch_00  = 30,
		Lock_00 = 31,
		Lock_01 = 32,
		/// <summary>
		/// The _AB and _AC variants of the switch and locks take 33 to 38, after the three base
		/// members at 30 to 32.
		/// </summary>
		Switch_00_AB = 33,
		Switch_00_AC = 34,
		Lock_00_AB = 35,
		Lock_00_AC = 36,
		Lock_01_AB = 37,
		Lock_01_AC = 38,

		// 40 - 59
        MinotaurBoss = 40,
        MinotaurBossExit = 41,
        SlimeBoss = 42,
        SlimeBossExit = 43,
        SpiderBoss = 44,
        SpiderBossExit = 45,
        YetiBoss = 46,
        YetBossExit = 47,
		KrakenBoss = 48,
		KrakenBossExit = 49,
		VolcanoBoss = 50,
		VolcanoBossExit = 51,
		DragonBoss = 52,
		DragonBossExit = 53,

		// 80 - 99
		Projectile_00 = 80,
		Projectile_01 = 81,
		Projectile_02 = 82,
		Projectile_03 = 83,
		Projectile_04 = 84,
		Projectile_05 = 85,
		Projectile_06 = 86,
		Projectile_07 = 87,
		Projectile_08 = 88,

		/// <summary>
		/// Loot_00 at 100 lies outside the commented ranges.
		/// </summary>
		Loot_00 = 100

	}
}
