namespace Retro
{
	/// <summary>
	/// Animation event visual effects, grouped by creature in blocks of ten: Minotaur from 0, Yeti
	/// from 10, desert spider from 20, Kraken and fishing minion from 30, Volcano from 40 and
	/// Dragon from 50.
	/// </summary>
	public enum VisualEffectAnimEventType
	{
		Invalid = -1,

		MinotaurSnort = 0,
		MinotaurStomp = 1,
		MinotaurEarthStrike = 2,
		MinotaurYell = 3,

		/// <summary>
		/// SlimeSplit sits at 5, inside the Minotaur block's ten slots.
		/// </summary>
		SlimeSplit = 5,

		YetiIceBlockLaunch = 10,
		YetiWalk = 11,
		YetiIntroLand = 12,
		YetiSteamEnraged = 13,
		YetiBreath = 14,
		YetiProjectileThrow = 15,

		DesertSpiderWalk = 20,
		DesertSpiderLeap = 21,

		KrakenHugeSplash = 30,
		KrakenIdleRipple = 31,
		FishingMinionSplash = 32,
		FishingMinionRipple = 33,

		VolcanoEruptAttack = 40,
		VolcanoIntroLand = 41,
		VolcanoBlockLaunch = 42,
		VolcanoRefresh = 43,

		DragonStrafeFlyOver = 50,
		DragonRoarAttack = 51
	}
}
