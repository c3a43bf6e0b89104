/*
 * Status visual effects in three blocks: removals from 0, shakes from 10 and additions from 20.
 */
namespace Retro
{
	public enum VisualEffectStatusType
	{
		Invalid = -1,

		RemoveSlime = 0,
		RemoveWeb = 1,
		RemoveSnow = 2,
		RemoveSpider = 3,
		RemoveStun = 4,
        RemoveInk = 5,
        RemoveRoar = 6,

		ShakeSlime = 10,
		ShakeWeb = 11,
		ShakeSnow = 12,
		ShakeSpider = 13,
		ShakeStun = 14,
        ShakeInk = 15,

		AddSlime = 20,
		AddWeb = 21,
		AddSnow = 22,
		AddSpider = 23,
		AddStun = 24,
		AddKnockback = 25,
        /// <summary>
        /// Offset 6 here, against 5 and 15 for the removal and shake blocks.
        /// </summary>
        AddInk = 26
	}
}
