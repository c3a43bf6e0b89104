/*
 * Identifies sound effects and music by number, grouped into ranges by category: buttons below 50,
 * widgets in the 50s and 60s, loot in the 100s, flyoffs at 200, power-ups in the 300s, projectiles
 * in the 400s, impacts in the 500s, murders in the 600s, events in the 700s, status effects in the
 * 800s and music from 1000. Within a group, a member without an explicit value takes the previous
 * value plus one.
 */
namespace Retro
{
	public enum SoundType
	{
		Invalid = -1,

		ButtonAccept00 = 0,
		/// <summary>
		/// Implicit values, so ButtonAccept01 is 1 and ButtonAccept02 is 2.
		/// </summary>
		ButtonAccept01,
		ButtonAccept02,

		ButtonDismiss00 = 10,

		ButtonUnavailable = 20,

        ButtonPowerUpToggle = 30,

		WidgetScoreTier00 = 50,
		WidgetScoreTier01,
		WidgetScoreTier02,
        WidgetScoreTier03,

        WidgetMapPip = 60,

		LootCurrencyPremium00 = 100,
		LootPowerUp00 = 110,
		LootScore00 = 120,
		LootScore01,
		LootScore02,
		LootSpawn00 = 150,
		LootSpawn01,

		FlyoffCurrencyPremium00 = 200,

		PowerUpFireball = 300,
		/// <summary>
		/// Implicitly 301, directly after PowerUpFireball.
		/// </summary>
		PowerUpFireballLoop,
		PowerUpLightningBall = 310,
		PowerUpMagnetPaddle = 320,
        PowerUpSlowField = 330,
        /// <summary>
        /// Enter and exit take 331 and 332, following PowerUpSlowField at 330.
        /// </summary>
        PowerUpSlowFieldEnter,
        PowerUpSlowFieldExit,
		PowerUpMeteorFly = 340,
		PowerUpMeteorLand,
		PowerUpCastSpell = 390,

		ProjectileEnemy00 = 400,
		ProjectileEnemy01,
		ProjectileEnemy02,
		ProjectileMinotaurCrack = 420,
		/// <summary>
		/// Implicitly 421.
		/// </summary>
		ProjectileLavaGolemCrack,
		ProjectileSlimeSpit = 425,
		ProjectileSpiderSpit = 426,
		ProjectileTurret00 = 450,
		ProjectileLavaTurrets = 451,
		ProjectileMagicMissle00 = 470,
		/// <summary>
		/// From here the values run on implicitly, from 471 up to ProjectileDragonBall at 475.
		/// </summary>
		ProjectileMagicMissle01,
		ProjectileVolcanoRunes,
		ProjectileMiniDragonCharge,
		ProjectileBossDragonCharge,
		ProjectileDragonBall,

		ImpactDefault = 500,
		ImpactWorldEdge,
		ImpactPaddle00 = 510,
		ImpactPaddle01,
		ImpactMetal00 = 520,
		ImpactMetal01,
		ImpactMetal02,
		/// <summary>
		/// ImpactMetals is 523, the slot after the three numbered metal impacts; stone and wood
		/// follow the same pattern at 533 and 543.
		/// </summary>
		ImpactMetals,
		ImpactStone00 = 530,
		ImpactStone01,
		ImpactStone02,
		ImpactStones,
		ImpactWood00 = 540,
		ImpactWood01,
		ImpactWood02,
		ImpactWoods,
		ImpactLightning00 = 550,
		ImpactEnemy00 = 560,
		/// <summary>
		/// ImpactEnemy01 to ImpactEnemy08 take 561 to 568.
		/// </summary>
		ImpactEnemy01,
		ImpactEnemy02,
		ImpactEnemy03,
		ImpactEnemy04,
		ImpactEnemy05,
		ImpactEnemy06,
		ImpactEnemy07,
		ImpactEnemy08,

		MurderDefault = 600,
		MurderDoomAll,
		MurderChest00 = 610,
		MurderSwitch00 = 620,
        MurderExplosive00 = 630,
        MurderSquishy00 = 640,
		MurderShatter00 = 645,
        MurderLeaf00 = 650,
        MurderBranch00 = 655,
        MurderCloud00 = 660,
		MurderDragonEgg00 = 665,
		MurderEnemy00 = 670,
		/// <summary>
		/// MurderEnemy01 to MurderEnemy06 take 671 to 676, below MurderBoss00 at 680.
		/// </summary>
		MurderEnemy01,
		MurderEnemy02,
		MurderEnemy03,
		MurderEnemy04,
		MurderEnemy05,
		MurderEnemy06,
		MurderBoss00 = 680,

		EventBallLaunchedDefault = 700,
		EventBallLost = 710,
		EventCelebrationBall00 = 720,
		EventCelebrationExplosion00 = 730,
		EventFireworks00 = 740,
		EventFireworks01,
		EventVillagerCheer00 = 750,

		EventMinotaurIntro = 760,
		/// <summary>
		/// Each boss gets an intro and taunt pair of consecutive values, so EventMinotaurTaunt is
		/// 761.
		/// </summary>
		EventMinotaurTaunt,
		EventSlimeIntro = 762,
		EventSlimeTaunt,
		EventSpiderIntro = 764,
		EventSpiderTaunt,
		EventYetiIntro = 766,
		EventYetiTaunt,
		EventMinionSubmerge = 768,
		EventMinionEmerge,
		EventKrakenIntro = 770,
		EventKrakenTaunt,
		EventVolcanoIntro = 772,
		EventVolcanoTaunt,
		EventVolcanoSpawnBoulders = 774,
		/// <summary>
		/// From here the Volcano and Dragon events are numbered one apart, up to 780.
		/// </summary>
		EventVolcanoErupt = 775,
		EventVolcanoOutro = 776,
		EventDragonTakeoff = 777,
		EventDragonFlap = 778,
		EventDragonLand = 779,
		EventDragonStrafe = 780,

		StatusEffectSlowed00 = 800,
		StatusEffectStunned00 = 810,

		MusicFanfare = 1000,
		/// <summary>
		/// Music counts up from 1000, so MusicOverworld is 1004.
		/// </summary>
		MusicGameOver,
		MusicGameplay,
		MusicTitleScreen,
		MusicOverworld
	}
}
