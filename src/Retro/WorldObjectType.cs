/*
 * World object categories in blocks of a hundred: bricks at 0, special objects from 100, enemies
 * at 200, bosses from 300 and loot at 400.
 */
namespace Retro
{
	public enum WorldObjectType
	{
		Invalid = -1,

        // NOTE: Order here must match order of VisualEffectImpactType Brick Types
		Brick = 0,

		// 100
        AirJet = 100,
        Anisotropic = 101,
		Explosive = 102,
		Spawner = 103,
        Switch = 104,
        TreasureChest = 105,
        Turret = 106,
        Lock = 107,
        Rescue = 108,
        Elemental = 109,
        Fogger = 110,

		// 200
		Enemy = 200,

		//300
		BossMinotaur = 300,
        BossSlime = 301,
        BossSlimeDoppelganger = 302,
        BossSpider = 303,
        BossYeti = 304,
        BossKraken = 305,
		BossVolcano = 306,
		BossDragon = 307,

		// 400
		Loot = 400,
		/// <summary>
		/// Implicitly 401, one past Loot; it does not equal the number of members.
		/// </summary>
		MAX_ITEM_TYPES
    }
}
