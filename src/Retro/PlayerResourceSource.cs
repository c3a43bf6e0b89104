/*
 * Lists where a player resource change can come from, with Invalid at -1 as the unset value.
 */
namespace Retro
{
    public enum PlayerResourceSource
    {
        Invalid = -1,

        /// <summary>
        /// From here the values are implicit and count up from 0, so inserting a member renumbers
        /// every later one; BallIncrement ends at 28.
        /// </summary>
        AdOfferWall,
        AdVideo,
        BallLaunch,
        CloudSaveResolution,
        DailyGift,
        DebugMenu,
        Facebook,
        IAP,
        IAPEntitlement,
        LevelSetup,
        LevelAbandoned,
		LevelComplete,
		LevelFailed,
		LevelRetry,
		LifeRegen,
		Loot,
		OutOfBalls,
        Notifications,
		Objective,
		PowerUpActivation,
		Shop,
		Tutorial,
		UnlockLevel,
		WorldObject,
        PushNotifications,
        DailyGiftVideoSuccess,
        DailyGiftVideoFailed,
		BallBonusHasted,
		BallIncrement
    }
}
