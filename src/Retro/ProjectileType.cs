/*
 * Projectile kinds grouped by source in numeric blocks: turrets from 0, each enemy in its own
 * block of ten from 100, and MagicMissile alone at 500.
 */
namespace Retro
{
	public enum ProjectileType
	{
		Invalid = -1,

		Turret_00 = 0,
		Turret_01,
		Turret_02,
		Turret_03,
		Turret_04,

		MinotaurCrack = 100,
		MinotaurCharge,
		MinotaurReturn,

		SlimeMinion = 110,
		SlimeSpit,

		SpiderMinion = 120,
		SpiderWeb,
		SpiderLeap,
		SpiderReturn,

		YetiIceBlock = 130,
		Snowball,

		KrakenInk = 140,
		KrakenInkCloud,

		VolcanoBoulder = 150,
		VolcanoCrack,
		VolcanoFallingBlock,
		/// <summary>
		/// Implicitly 153, which is still below the Dragon base of 160.
		/// </summary>
		MagmaOozeRock,

		DragonCrack = 160,
		DragonVolley,
		DragonBall,
		DragonStrafe,

		MagicMissile = 500
	}
}
