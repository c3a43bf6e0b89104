/*
 * Numbers the kinds of player resource, with the power-ups in their own block starting at 100.
 */
namespace Retro
{
	public enum PlayerResourceType
	{
		Invalid = -1,

		CurrencyPremium = 1,

		LevelBalls = 2,
		LevelScore = 3,

		Lives = 4,
		
		UnlockLevel = 10,

		// NOTE: PowerUp order must match PowerUpType order
		PowerUpInvalid = 100,
		/// <summary>
		/// Counts up implicitly from 100, so PowerUpFireball is 102 and PowerUpSlowField is 109.
		/// </summary>
		PowerUpExplosiveBarrel,
		PowerUpFireball,
		PowerUpMultiBall,
		PowerUpLightningBall,
		PowerUpMagnetPaddle,
		PowerUpMeteorStorm,
		PowerUpMagicMissile,
        PowerUpLevelBalls,
        PowerUpSlowField,
		PowerUpsStart = PowerUpInvalid,
		PowerUpRedAttackUp = PowerUpInvalid,
		LootAmountMax = 5
	}
}
