namespace Retro
{
	/// <summary>
	/// Miscellaneous visual effects with explicit, non-contiguous values; no member holds 0, and
	/// LootCollected_00 jumps to 10.
	/// </summary>
	public enum VisualEffectMiscellaneousType
	{
		Invalid = -1,

		WorldObjectSwap = 1,
		IceBlockImpact = 2,
		SlimeBossHeal = 3,

		PowerUpExplosiveBarrelProjectile = 4,
		InkCloud = 5,
		SkyCloud = 6,
        LootCollected_00 = 10,

		LavaBlockImpact = 20,
		StrafeLightning = 21
	}
}
