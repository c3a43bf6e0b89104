/*
 * Impact visual effects numbered in blocks: material variants below 30, single effects from 30 to
 * 51, boss, minion and rescue sets from 60 to 80, then one block of ten for each world theme from
 * 90 to 140.
 */
namespace Retro
{
	public enum VisualEffectImpactType
	{
		Invalid = -1,

		// Mushroom
		Default = 0,
		Leaves_00 = 1,
		Leaves_01 = 2,
		Melon_00 = 3,
		Melon_01 = 4,
		WorldEdge = 5,
		Rock_00 = 10,
		Rock_01 = 11,
		Rock_02 = 12,
		Rock_03 = 13,
		Wood_00 = 20,
		Wood_01 = 21,

		Slime = 30,
		Meteor = 40,
		Anisotropic = 50,
		Treasure = 51,

		Boss_00 = 60,
		Boss_01 = 61,
		Boss_02 = 62,
		Boss_03 = 63,
		Boss_04 = 64,
		Boss_05 = 65,
		Boss_06 = 66,

		Minion_00 = 70,
		Minion_01 = 71,
		Minion_02 = 72,
		Minion_03 = 73,
		Minion_04 = 74,

		Rescue_00 = 80,

		Mushroom_AA = 90,
		/// <summary>
		/// The suffixes AA to AJ take ten consecutive values, so Mushroom_AJ is 99 and each theme
		/// fills its whole block; Sky_AJ ends at 149.
		/// </summary>
		Mushroom_AB,
		Mushroom_AC,
		Mushroom_AD,
		Mushroom_AE,
		Mushroom_AF,
		Mushroom_AG,
		Mushroom_AH,
		Mushroom_AI,
		Mushroom_AJ,

		Desert_AA = 100,
		Desert_AB,
		Desert_AC,
		Desert_AD,
		Desert_AE,
		Desert_AF,
		Desert_AG,
		Desert_AH,
		Desert_AI,
		Desert_AJ,

		Tundra_AA = 110,
		Tundra_AB,
		Tundra_AC,
		Tundra_AD,
		Tundra_AE,
		Tundra_AF,
		Tundra_AG,
		Tundra_AH,
		Tundra_AI,
		Tundra_AJ,

		Fishing_AA = 120,
		Fishing_AB,
		Fishing_AC,
		Fishing_AD,
		Fishing_AE,
		Fishing_AF,
		Fishing_AG,
		Fishing_AH,
		Fishing_AI,
		Fishing_AJ,

		Lava_AA = 130,
		Lava_AB,
		Lava_AC,
		Lava_AD,
		Lava_AE,
		Lava_AF,
		Lava_AG,
		Lava_AH,
		Lava_AI,
		Lava_AJ,

		Sky_AA = 140,
		Sky_AB,
		Sky_AC,
		Sky_AD,
		Sky_AE,
		Sky_AF,
		Sky_AG,
		Sky_AH,
		Sky_AI,
		Sky_AJ
	}
}
