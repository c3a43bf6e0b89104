/*
 * Collects gameplay, UI, store and social events, turns each into a named metric event with a
 * string key/value payload, and sends it through the Metrics API with a priority level. setup
 * subscribes private listeners to many static events on other classes, and each listener builds a
 * payload dictionary and calls track_event. Events raised before
 * on_advertiser_id_obtained_listener has initialized Metrics are held in a static queue and
 * flushed in arrival order once it runs. Besides single events, several listeners keep "global"
 * event data current, such as gem count, progression index, player rating, level index and some
 * power-up counts. Level events combine live level statistics with difficulty values cached when
 * the level finished setting up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Tracks game metrics. Each method is a separate "Event".
/// </summary>
public class GameMetrics : MonoBehaviourSingleton<GameMetrics>
{
	/// <summary>
	/// A/B test state entered when a level finishes setup; UI dismissals, level failure and level
	/// quitting reset the state to null.
	/// </summary>
	private const string STATE_LEVEL = "Level";
	/// <summary>
	/// Sub-types contexts to use.
	/// </summary>
	private const string SUBTYPE_1_FACEBOOK = "Facebook";
	/// <summary>
	/// Primary (SUBTYPE_1) and secondary (SUBTYPE_2) category strings are passed to MetricEventData
	/// alongside the event name; some listeners also pass a SUBTYPE_1 value in the secondary slot
	/// or a SUBTYPE_2 value in the primary slot.
	/// </summary>
	private const string SUBTYPE_1_FREE_OFFERS = "FreeOffers";
	private const string SUBTYPE_1_FEEDBACK = "Feedback";
	private const string SUBTYPE_1_FUNNELS = "Funnels";
	private const string SUBTYPE_1_RESOURCES = "Resources";
	private const string SUBTYPE_1_MONETIZATION = "Monetization";
	private const string SUBTYPE_1_UI = "UI";
	private const string SUBTYPE_1_GAMEPLAY = "Gameplay";
	private const string SUBTYPE_1_PROGRESSION = "Progression";
	private const string SUBTYPE_1_SOCIAL = "Social";
	private const string SUBTYPE_2_CROSS_PROMO = "CrossPromo";
	private const string SUBTYPE_2_DAILY_GIFT = "DailyGift";
	private const string SUBTYPE_2_HUD = "HUD";
	private const string SUBTYPE_2_MAX_LIVES = "MaxLives";
	private const string SUBTYPE_2_NAVIGATION = "Navigation";
	private const string SUBTYPE_2_POWER_UP_INCENT = "PowerUp";
	private const string SUBTYPE_2_SHOP = "Shop";
	private const string SUBTYPE_2_STARTER_PACK = "StarterPack";
	private const string SUBTYPE_2_TUTORIAL = "Tutorial";
	private const string SUBTYPE_2_PRELEVEL = "PreLevel";
	private const string SUBTYPE_2_PRELAUNCH = "PreLaunch";
	private const string SUBTYPE_2_WORLDMAP = "WorldMap";
	private const string SUBTYPE_2_DIALOGS = "Dialogs";
	private const string SUBTYPE_2_SECONDARY_SOCIAL = "SecondarySocial";
	private const string SUBTYPE_2_NOTIFICATIONS = "Notifications";
	/// <summary>
	/// Payload keys; the same key can appear in several events, so a renamed value changes every
	/// event that uses it.
	/// </summary>
	private const string DATA_KEY_AMOUNT = "Amount";
	private const string DATA_KEY_LEVEL = "Level";
	private const string DATA_KEY_LEVEL_INDEX = "LevelIndex";
	private const string DATA_KEY_NAME = "Name";
	private const string DATA_KEY_PACKAGE = "Package";
	/// <summary>
	/// Public so other classes can build payloads with the same key names.
	/// </summary>
	public const string DATA_KEY_PLAYER_RESOURCE = "Resource";
	private const string DATA_KEY_SALE = "Sale";
	private const string DATA_KEY_TIME = "Time";
	private const string DATA_KEY_BOUNCES = "Bounces";
	private const string DATA_KEY_BALLS_LOST = "BallsLost";
	private const string DATA_KEY_BALLS_USED = "BallsUsed";
	private const string DATA_KEY_STARS_EARNED = "StarsEarned";
	private const string DATA_KEY_BALL_NUMBER = "BallNumber";
	private const string DATA_KEY_ATTEMPTED = "Attempted";
	private const string DATA_KEY_COMPLETED = "Completed";
	private const string DATA_KEY_LAUNCHES = "Launches";
	private const string DATA_KEY_FAILS = "Fails";
	private const string DATA_KEY_ASSIST_POINTS = "AssistPoints";
	private const string DATA_KEY_COST = "Cost";
	private const string DATA_KEY_DAILY_AVAILABLE = "Available";
	public const string DATA_KEY_SOURCE = "Source";
	private const string DATA_KEY_TAPJOYSALE_ACTIVE = "TapjoySaleActive";
	private const string DATA_KEY_PLACEMENT_ALIAS = "PlacementAlias";
	private const string DATA_KEY_PLACEMENT_ID = "PlacementID";
	private const string DATA_KEY_BUTTON_NAME = "ButtonName";
	private const string DATA_KEY_CP_SALE_ACTIVE = "CurrencyPremiumSaleActive";
	private const string DATA_KEY_CP_SALE_BUTTON = "CurrencyPremiumSaleButton";
	private const string DATA_KEY_GEMS = "Gems";
	private const string DATA_KEY_PROGRESSION_INDEX = "ProgressionIndex";
	private const string DATA_KEY_PLAYER_RATING = "PlayerRating";
	/// <summary>
	/// Prefixed to DATA_KEY_LEVEL_INDEX to form the save key "GameMetrics::LevelIndex", written at
	/// level setup and read back when managers load.
	/// </summary>
	private const string METRICS_SAVE_KEY_PREFIX = "GameMetrics::";

	/// <summary>
	/// Public source labels for other classes to use in payloads.
	/// </summary>
	public const string SOURCE_DAILY_REWARD = "DailyReward";
	public const string SOURCE_POWER_UP = "PowerUpOffer";

	/// <summary>
	/// Event-facing names for resource types; indexing it with a type not listed throws
	/// KeyNotFoundException, so listeners that use the indexer depend on the type being present,
	/// while others use TryGetValue and skip the event instead.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_NAME = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyPremium, "CurrencyPremium" },
		{ PlayerResourceType.LevelBalls, "LevelBalls" },
		{ PlayerResourceType.LevelScore, "LevelScore" },
		{ PlayerResourceType.Lives, "Lives" },
		{ PlayerResourceType.UnlockLevel, "UnlockLevel" },
		{ PlayerResourceType.PowerUpExplosiveBarrel, "PowerUpExplosiveBarrel" },
		{ PlayerResourceType.PowerUpFireball, "PowerUpFireball" },
		{ PlayerResourceType.PowerUpMultiBall, "PowerUpMultiBall" },
		{ PlayerResourceType.PowerUpLightningBall, "PowerUpLightningBall" },
		{ PlayerResourceType.PowerUpMagnetPaddle, "PowerUpMagnetPaddle" },
		{ PlayerResourceType.PowerUpMeteorStorm, "PowerUpMeteorStorm" },
		{ PlayerResourceType.PowerUpMagicMissile, "PowerUpMagicMissile" },
		{ PlayerResourceType.PowerUpLevelBalls, "PowerUpLevelBalls" },
		{ PlayerResourceType.PowerUpSlowField, "PowerUpSlowField" }
	};
	/// <summary>
	/// Names for each resource change source; several entries reuse the category constants so the
	/// strings match those categories exactly.
	/// </summary>
	private static readonly Dictionary<PlayerResourceSource, string> PLAYER_RESOURCE_CHANGE_SOURCE = new Dictionary<PlayerResourceSource, string>()
	{
		{PlayerResourceSource.AdOfferWall, "OfferWall"},
		{PlayerResourceSource.AdVideo, "VideoAd"},
		{PlayerResourceSource.BallLaunch, "BallLaunch" },
		{PlayerResourceSource.CloudSaveResolution, "CloudSaveResolution" },
		{PlayerResourceSource.DailyGift, SUBTYPE_2_DAILY_GIFT },
		{PlayerResourceSource.DebugMenu, "DebugMenu" },
		{PlayerResourceSource.Facebook, SUBTYPE_1_FACEBOOK },
		{PlayerResourceSource.IAP, "IAP" },
		{PlayerResourceSource.LevelSetup, "LevelSetup" },
		{PlayerResourceSource.LevelAbandoned, "LevelAbandon" },
		{PlayerResourceSource.LevelComplete, "LevelComplete" },
		{PlayerResourceSource.LevelFailed, "LevelFailed" },
		{PlayerResourceSource.LevelRetry, "LevelRetry" },
		{PlayerResourceSource.LifeRegen, "LifeRegen" },
		{PlayerResourceSource.Loot, "Loot" },
		{PlayerResourceSource.Notifications, SUBTYPE_2_NOTIFICATIONS },
		{PlayerResourceSource.Objective, "Objective" },
		{PlayerResourceSource.OutOfBalls,"OutOfBalls"},
		{PlayerResourceSource.PowerUpActivation, "PowerUpActivation"},
		{PlayerResourceSource.Shop, SUBTYPE_2_SHOP},
		{PlayerResourceSource.Tutorial, SUBTYPE_2_TUTORIAL},
		{PlayerResourceSource.UnlockLevel, "UnlockLevel"},
		{PlayerResourceSource.WorldObject, "WorldObject"},
		{PlayerResourceSource.PushNotifications, "PushNotifications"}
	};
	/// <summary>
	/// Looked up by the exact runtime type of a dismissed tutorial, so a subclass of a listed
	/// tutorial type gets no entry and sends no event.
	/// </summary>
	private static readonly Dictionary<Type, string> TUTORIAL_METRICS = new Dictionary<Type, string>()
	{
		{ typeof(TutorialPowerUpExplosiveBarrel), "TutorialExplosiveBarrel" },
		{ typeof(TutorialPowerUpLevelBalls), "TutorialLevelBalls" }, 
		{ typeof(TutorialPowerUpMeteorStorm), "TutorialMeteorStorm" },
		{ typeof(TutorialPowerUpFireball), "TutorialFireball" },
		{ typeof(TutorialPowerUpLightningBall), "TutorialLightningBall" },
		{ typeof(TutorialPowerUpMagnetPaddle), "TutorialMagnetPaddle" },
		{ typeof(TutorialPowerUpMagicMissile), "TutorialMagicMissle" },
		{ typeof(TutorialPowerUpMultiBall), "TutorialMultiball" },
		{ typeof(TutorialPowerUpSlowField), "TutorialSlowField" },
		{ typeof(TutorialLevelTypeDestroyAll), "TutorialDestroyAll" },
		{ typeof(TutorialLevelTypeDestroyBoss), "TutorialDestroyBoss" },
		{ typeof(TutorialLevelTypeDestroyMinions), "TutorialDestroyMinions" },
		{ typeof(TutorialLevelTypeDestroyTargets), "TutorialDestroyTargets" },
		{ typeof(TutorialLevelTypeRescueTargets), "TutorialRescueTargets" },
		{ typeof(TutorialWorldObjectAirJet), "TutorialAirJet" },
		{ typeof(TutorialWorldObjectAnisotropic), "TutorialAnisotropic" },
		{ typeof(TutorialWorldObjectBossDragon), "TutorialBossDragon" },
		{ typeof(TutorialWorldObjectElemental), "TutorialElemental" },
		{ typeof(TutorialWorldObjectEnemyFishing1x2), "TutorialTentacle" },
		{ typeof(TutorialWorldObjectEnemyFishing2x2), "TutorialPufferFish" },
		{ typeof(TutorialWorldObjectEnemyLava2x2), "TutorialLavaMinion" },
		{ typeof(TutorialWorldObjectExplosive), "TutorialExplosiveObject" },
		{ typeof(TutorialWorldObjectFogger), "TutorialFogger" },
		{ typeof(TutorialWorldObjectLock), "TutorialLock" },
		{ typeof(TutorialWorldObjectSpawnerMushroom), "TutorialSpawnerMushroom" },
		{ typeof(TutorialWorldObjectSpawnerDesert), "TutorialSpawnerDesert" },
		{ typeof(TutorialWorldObjectSwitch), "TutorialSwitch" },
		{ typeof(TutorialWorldObjectTurretDumbfire), "TutorialTurretDumbfire" },
		{ typeof(TutorialWorldObjectTurretHoming), "TutorialTurretHoming" },
		{ typeof(TutorialInputGesture), "TutorialInputGesture" },
		{ typeof(TutorialDailyGift), "TutorialDailyGift" },
		{ typeof(TutorialStarterPack), "TutorialStarterPack" },
		{ typeof(TutorialTapjoy), "TutorialTapjoy" }

	};

	/// <summary>
	/// Static so track_event can be called, and events queued, before any GameMetrics instance
	/// exists; each entry pairs an event with its level.
	/// </summary>
	private static Queue<EventDataAndLevel> s_event_queue = new Queue<EventDataAndLevel>();
	/// <summary>
	/// Set only by on_advertiser_id_obtained_listener in this class; while false, every tracked
	/// event is queued.
	/// </summary>
	private static bool s_metrics_initialized = false;
	/// <summary>
	/// When true, track_event queues even after initialization and send_queued_events does nothing.
	/// </summary>
	private static bool s_is_queueing_events = false;

	/// <summary>
	/// Difficulty values captured by cache_ddm_values at level setup; end-of-level events report
	/// these snapshots, not values read when the level ends.
	/// </summary>
	private int m_current_assist_points;
	private int m_current_level_num_fails;
	private int m_current_level_num_launches;
	/// <summary>
	/// Time.time of the last show of each UI type, keyed by type name; a second show of the same
	/// type overwrites the earlier start time.
	/// </summary>
	private Dictionary<string, float> m_ui_show_time = new Dictionary<string, float>();
	/// <summary>
	/// Set when a max-lives purchase button is tapped and read and cleared by the next max-lives
	/// purchase; it stays empty if a purchase arrives with no recorded tap.
	/// </summary>
	private string m_lives_max_iap_source = string.Empty;

	/// <summary>
	/// Wires every listener to its source event; it must run once before any tracking happens, and
	/// calling it again would subscribe each handler a second time, so every event would be sent
	/// twice.
	/// </summary>
	public void setup()
	{
		// Exceptions from this subscription are swallowed; if it fails, the initialized flag is
		// never set here and all events remain in the queue.
		try
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (Exception)
		{

		}

		// Reward grants are routed to the offer-wall or video event by provider name in
		// on_incentivized_award_points_listener.
		AdSystem.OnRewardGrantedEvent += on_incentivized_award_points_listener;

		// Subscribe to events
		CrossPromo.on_cross_promo_download_event += on_cross_promo_download_listener;
		CrossPromo.on_cross_promo_decline_event += on_cross_promo_decline_listener;
		CrossPromo.on_cross_promo_installed_event += on_cross_promo_installed_listener;
		DynamicDifficultyManager.on_player_rating_changed_event += on_player_rating_changed_listener;
		GameNotificationManager.on_game_notification_processed_event += on_game_notification_processed_listener;
		GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
		GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
		HUDTop.on_add_currency_premium_click_event += on_add_currency_premium_click_listener;
		HUDTop.on_add_lives_click_event += on_add_lives_click_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quiting_event += on_level_quiting_listener;
		LevelManager.on_level_progression_event += on_level_progression_listener;

		// Currency & Power Up tracking
		LevelLock.on_level_lock_unlocked_event += on_roadblock_bypass_listener;
		// Seeds the global event data once the managers whose values it reads have loaded.
		Main.on_managers_loaded_event += on_managers_loaded_listener;
		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		PlayerResource.on_power_up_changed_event += on_power_up_changed_listener;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;

		// UI & Popups
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupDailyGift.on_cancel_clicked_event += on_daily_gift_cancel_clicked;
		PopupDailyGift.on_collect_clicked_event += on_daily_gift_collect_clicked;
		PopupDailyGiftReward.on_daily_double_clicked_event += on_double_daily_clicked;
		PopupDailyGiftReward.on_daily_double_failed_event += on_daily_double_failed;
		PopupRateUs.on_rate_us_clicked_event += on_rate_us_clicked_listener;
		PopupPowerUpIncent.on_watch_click_event += on_power_up_incent_watch_listener;
		PowerUpBase.on_power_up_activation_start_event += on_power_up_used_listener;
		PopupFacebookSendGifts.on_gifts_sent_event += on_mystery_gifts_sent_listener;
		PopupProducts.on_tapjoy_clicked_event += on_popup_products_tapjoy_clicked_listener;
		PopupSettings.on_feedback_click_event += on_feedback_click_listener;
		PopupTapjoyPending.on_tapjoy_clicked_event += on_popup_tapjoy_pending_click_listener;
		PopupTapjoySale.on_tapjoy_clicked_event += on_popup_tapjoy_sale_click_listener;
		PopupTapjoySuccess.on_tapjoy_clicked_event += on_popup_tapjoy_success_click_listener;

		// Power Ups

		PowerUpManager.on_incent_activated_event += on_power_up_incent_activated_listener;
		ProductBase.on_purchased_event += on_product_purchased_listener;

		// World Map Specific UI

		ScreenMap.on_cross_promo_clicked_event += on_cross_promo_clicked_listener;
		ScreenMap.on_cross_promo_toggled_event += on_cross_promo_toggled_listener;
		ScreenMap.on_daily_gift_clicked_event += on_daily_gift_clicked_listener;
		ScreenMap.on_starter_pack_clicked_event += on_screen_map_starter_pack_click_listener;
		ScreenMap.on_tapjoy_clicked_event += on_screen_map_tapjoy_clicked_listener;
		ScreenMap.on_currency_premium_clicked_event += on_screen_map_gem_button_clicked_listener;

		// Tutorials
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;

		// Starting IAP Purchase
		WidgetFacebookFriend.on_widget_clicked += on_facebook_portrait_clicked_listener;
		WidgetProductIAP.on_purchase_click_event += on_iap_purchase_click_listener;

		// Internal Interstitials
		InternalInterstitial.on_show_event += on_internal_interstitial_show_listener;
		InternalInterstitial.on_dismiss_event += on_internal_interstitial_dismiss_listener;
		InternalInterstitial.on_click_event += on_internal_interstitial_click_listener;

		// Achievements and leaderboards social
		PopupSecondarySocial.on_achievements_click_event += on_achievements_click_listener;
		PopupSecondarySocial.on_leaderboards_click_event += on_leaderboards_click_listener;
		PopupSecondarySocial.on_signout_click_event += on_signout_click_listener;
	}

	public void on_managers_loaded_listener()
	{
		// Global data is attached by Metrics to later events; these four keys are later refreshed
		// by the progression, rating, gem and level-setup listeners.
		Metrics.add_global_event_data(DATA_KEY_PROGRESSION_INDEX, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString());
		Metrics.add_global_event_data(DATA_KEY_PLAYER_RATING, MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.PlayerRating.ToString());
		Metrics.add_global_event_data(DATA_KEY_GEMS, string.Format("{0}", MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString()));
		// Uses the level index saved at the last level setup, defaulting to 0 when nothing has
		// been saved.
		Metrics.add_global_event_data(DATA_KEY_LEVEL_INDEX, string.Format("{0}", SaveSystem.get_int(METRICS_SAVE_KEY_PREFIX + DATA_KEY_LEVEL_INDEX, 0).ToString()));
		
		// Power Ups
		foreach (PlayerResourceType resource_type in System.Enum.GetValues(typeof(PlayerResourceType)))
		{
			// Only enum values whose integer value is above 100 are passed on;
			// set_power_up_amount_global_data then ignores any that are not among its six cases.
			if ((int)resource_type > 100)
			{	
				set_power_up_amount_global_data(resource_type);
			}
		}
	}

	/// <summary>
	/// Tracks an event, or queues it until metrics are initialized.
	/// </summary>
	public static void track_event(MetricEventData data, MetricsLevel level)
	{
		// Sends directly only after initialization and while not queueing; otherwise the event
		// keeps its place in the queue, so flushed events arrive in the order they were tracked.
		if (s_metrics_initialized && !s_is_queueing_events)
		{
			Metrics.track_event(data, level);
		}
		else
		{
			s_event_queue.Enqueue(new EventDataAndLevel(data, level));
		}
	}

	/// <summary>
	/// Snapshot taken right after LevelStarted is tracked; record_level_values reports these when
	/// include_ddm_values is true.
	/// </summary>
	private void cache_ddm_values()
	{
		m_current_assist_points = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelAssistPoints;
		m_current_level_num_fails = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumFails;
		m_current_level_num_launches = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumLaunches;
	}
	
	/// <summary>
	/// Writes a global key made of the resource name plus "Amount", for example PowerUpFireball
	/// becomes "PowerUpFireballAmount" with the current count; types not in the six cases, such as
	/// PowerUpMultiBall, are left alone.
	/// </summary>
	private void set_power_up_amount_global_data(PlayerResourceType resource_type)
	{
		switch (resource_type)
		{
			case PlayerResourceType.PowerUpExplosiveBarrel:
			case PlayerResourceType.PowerUpFireball:
			case PlayerResourceType.PowerUpLightningBall:
			case PlayerResourceType.PowerUpMagnetPaddle:
			case PlayerResourceType.PowerUpMeteorStorm:
			case PlayerResourceType.PowerUpLevelBalls:
				Metrics.add_global_event_data(string.Format("{0}{1}", PLAYER_RESOURCE_NAME[resource_type], DATA_KEY_AMOUNT), MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(resource_type).ToString());
				break;
		}
	}

	/// <summary>
	/// Fills the shared level keys in place; the caller owns the dictionary and may add or
	/// overwrite keys afterwards, as LevelCompleted does with StarsEarned.
	/// </summary>
	private void record_level_values(Dictionary<string, string> data, bool include_eol_values, bool include_ddm_values)
	{
		// Reads CurrentLevelDefinition with no null check, so a current level definition must
		// exist when this runs.
		data[DATA_KEY_LEVEL] = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.ObjectName;
		data[DATA_KEY_ATTEMPTED] = Statistics.get_times_attempted(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition).ToString();
		data[DATA_KEY_COMPLETED] = Statistics.get_times_completed(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition).ToString();

		// End-of-level values cover ball, bounce and score counts, activations of six power-ups in
		// this level, and loot collected, then set zero defaults for the difficulty and star keys.
		if (include_eol_values)
		{
			data[DATA_KEY_BALLS_LOST] = MonoBehaviourSingleton<BallManager>.Instance.LostBallCount.ToString();
			data[DATA_KEY_BALLS_USED] = MonoBehaviourSingleton<BallManager>.Instance.BallsUsed.ToString();
			data[DATA_KEY_BOUNCES] = MonoBehaviourSingleton<Paddle>.Instance.BallBounces.ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.LevelScore]] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpExplosiveBarrel]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpExplosiveBarrel).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMeteorStorm]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpMeteorStorm).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpLevelBalls]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpLevelBalls).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpFireball]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpFireball).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpLightningBall]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpLightningBall).ToString();
			data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMagnetPaddle]] = Statistics.get_num_activated_current_level(PlayerResourceType.PowerUpMagnetPaddle).ToString();
			record_collected_loot(data);
			// Defaults are written first so the payload always has these keys; the difficulty
			// block below must stay after this one so the cached values overwrite the zeros.
			data[DATA_KEY_FAILS] = "0";
			data[DATA_KEY_LAUNCHES] = "0";
			data[DATA_KEY_ASSIST_POINTS] = "0";
			data[DATA_KEY_STARS_EARNED] = "0";
		}

		// Used alone with include_eol_values false, this adds the three difficulty keys without
		// the zero defaults or StarsEarned.
		if (include_ddm_values)
		{
			data[DATA_KEY_FAILS] = m_current_level_num_fails.ToString();
			data[DATA_KEY_LAUNCHES] = m_current_level_num_launches.ToString();
			data[DATA_KEY_ASSIST_POINTS] = m_current_assist_points.ToString();
		}
	}

	/// <summary>
	/// Loot counts for this level for four resource types, each stored under its name from
	/// PLAYER_RESOURCE_NAME.
	/// </summary>
	private void record_collected_loot(Dictionary<string, string> data)
	{
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyPremium]] = Statistics.get_num_loot_acquired_current_level(PlayerResourceType.CurrencyPremium).ToString();
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMagicMissile]] = Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpMagicMissile).ToString();
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMultiBall]] = Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpMultiBall).ToString();
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpSlowField]] = Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpSlowField).ToString();
	}

	/// <summary>
	/// Calls to this method are removed by the compiler unless DEBUG or UNITY_EDITOR is defined at
	/// the call site.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	private void log(MetricEventData data)
	{
		// The path is built by prepending tertiary, then secondary, then primary type, so category
		// "UI", subtype "HUD" and name "X" give "UI/HUD/X"; empty or null parts are skipped.
		string log_msg = data.EventName;

		if (data.HasEventValue)
		{
			log_msg += ": " + data.ValueToString;
		}

		if (!string.IsNullOrEmpty(data.TertiaryType))
		{
			log_msg = data.TertiaryType + "/" + log_msg;
		}

		if (!string.IsNullOrEmpty(data.SecondaryType))
		{
			log_msg = data.SecondaryType + "/" + log_msg;
		}

		if (!string.IsNullOrEmpty(data.PrimaryType))
		{
			log_msg = data.PrimaryType + "/" + log_msg;
		}

		log_msg = "GameMetrics: New Event - " + log_msg;

		// Each payload pair is appended in dictionary enumeration order as {key: value}.
		if (data.AdditionalData != null && data.AdditionalData.Count > 0)
		{
			log_msg += " [ ";
			foreach (KeyValuePair<string, string> kvp in data.AdditionalData)
			{
				log_msg += " {" + kvp.Key + ": " + kvp.Value + "} ";
			}
			log_msg += " ]";
		}

		// Rich-text color tags are added only in the editor, where the console renders them.
		if (Application.isEditor)
		{
			log_msg = "<color=olive>" + log_msg + "</color>";
		}

		UnityEngine.Debug.Log(log_msg);
	}

	/// <summary>
	/// ShowUI is sent for every popup first; the checks below are separate ifs, so a popup type
	/// deriving from more than one checked type sends each matching event.
	/// </summary>
	private void on_popup_show_listener(PopupBase popup)
	{
		on_ui_base_show(popup);

		// Popup display is what triggers the LevelFailed event; level failure itself is not
		// subscribed to here.
		if (popup is PopupLevelFailed)
		{
			on_level_failed();
		}
		if (popup is PopupDailyGift)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_DAILY_AVAILABLE] = PopupDailyGift.IsAvailable.ToString();
			track_event(new MetricEventData("DailyGiftButtonTap", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT, data), MetricsLevel.HIGH);
		}
		if (popup is PopupPowerUpIncent)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_NAME] = (popup as PopupPowerUpIncent).PowerUp.PlayerResourceType.ToString();
			track_event(new MetricEventData("IncentPowerUpDisplayed", SUBTYPE_1_UI, SUBTYPE_2_POWER_UP_INCENT, data), MetricsLevel.MEDIUM);
		}
		if (popup is PopupFacebookPortraitSendGifts)
		{
			track_event(new MetricEventData("GiftPopupDisplayed", SUBTYPE_1_UI, SUBTYPE_2_WORLDMAP), MetricsLevel.MEDIUM);
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		on_ui_base_dismiss(popup);
	}

	/// <summary>
	/// Unlike the pending, success and sale popup listeners, this one also records the popup type
	/// and the last web redirect placement alias.
	/// </summary>
	private void on_popup_products_tapjoy_clicked_listener(PopupBase popup)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = popup.GetType().ToString();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		data[DATA_KEY_SOURCE] = Main.LastWebRedirectPlacementAlias;
		track_event(new MetricEventData("FreeGemsButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_SHOP, data), MetricsLevel.HIGH);
	}

	private void on_daily_gift_cancel_clicked()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_DAILY_AVAILABLE] = PopupDailyGift.IsAvailable.ToString();
		track_event(new MetricEventData("DailyGiftCancelButtonTap", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT, data), MetricsLevel.LOWEST);
	}

	private void on_daily_gift_collect_clicked()
	{
		track_event(new MetricEventData("DailyGiftVideoButtonTap", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT), MetricsLevel.HIGH);
	}

	private void on_double_daily_clicked()
	{
		track_event(new MetricEventData("DailyGiftDoubleButtonTap", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT), MetricsLevel.HIGH);
	}

	/// <summary>
	/// declined separates a player dismissal from a video failure; both send at HIGH level under
	/// the daily gift category.
	/// </summary>
	private void on_daily_double_failed(bool declined)
	{
		if (declined)
		{
			track_event(new MetricEventData("DailyGiftDoubleDismissTap", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT), MetricsLevel.HIGH);
		}
		else
		{
			track_event(new MetricEventData("DailyGiftDoubleVideoFailed", SUBTYPE_1_UI, SUBTYPE_2_DAILY_GIFT), MetricsLevel.HIGH);
		}
	}

	/// <summary>
	/// Records the show time for on_ui_base_dismiss, sends ShowUI, and moves the A/B test state to
	/// the UI type name.
	/// </summary>
	private void on_ui_base_show(UIBase ui_base)
	{
		string ui_name = ui_base.GetType().ToString();

		m_ui_show_time[ui_base.GetType().ToString()] = Time.time;

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = ui_name;
		// Checks CurrentLevel for null but then reads the level name from CurrentLevelDefinition.
		data[DATA_KEY_LEVEL] = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null ? string.Empty : MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.ObjectName;
		track_event(new MetricEventData("ShowUI", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, data), MetricsLevel.MEDIUM);
		
		Singleton<ABTestManager>.Instance.advance_to_state(ui_name);
	}

	private void on_ui_base_dismiss(UIBase ui_base)
	{
		string ui_name = ui_base.GetType().ToString();
		// Requires an earlier show of the same type, or the dictionary lookup throws; the cast
		// truncates, so a show at 12.4 s and dismissal at 15.9 s give "3".
		int time = (int)(Time.time - m_ui_show_time[ui_name]);

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = ui_name;
		data[DATA_KEY_LEVEL] = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null ? string.Empty : MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.ObjectName;
		data[DATA_KEY_TIME] = time.ToString();
		track_event(new MetricEventData("DismissUI", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, data), MetricsLevel.LOW);

		// Any dismissal resets the A/B state to null, even if another UI is still showing.
		Singleton<ABTestManager>.Instance.advance_to_state(null);
	}

	/// <summary>
	/// Difficulty values are included only if the level manager reports the current level as being
	/// played.
	/// </summary>
	private void on_level_failed()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		record_level_values(data, true, MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel);
		track_event(new MetricEventData("LevelFailed", SUBTYPE_1_PROGRESSION, data), MetricsLevel.ALWAYS);

		Singleton<ABTestManager>.Instance.advance_to_state(null);
	}

	/// <summary>
	/// Order matters: LevelStarted is tracked before the difficulty values are cached, and the
	/// level index is saved so on_managers_loaded_listener can restore it next session.
	/// </summary>
	private void on_level_setup_complete_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		record_level_values(data, false, false);
		
		track_event(new MetricEventData("LevelStarted", SUBTYPE_1_PROGRESSION, data), MetricsLevel.ALWAYS);

		Singleton<ABTestManager>.Instance.advance_to_state(STATE_LEVEL);

		cache_ddm_values();

		SaveSystem.set_int(METRICS_SAVE_KEY_PREFIX + DATA_KEY_LEVEL_INDEX, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index);
		Metrics.add_global_event_data(DATA_KEY_LEVEL_INDEX, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index.ToString());
	}

	/// <summary>
	/// Only LevelComplete and ExitDome produce an event; every quit source resets the A/B state.
	/// </summary>
	private void on_level_quiting_listener(LevelQuitSource source)
	{
		if (source == LevelQuitSource.LevelComplete)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Difficulty values are included only when the finished level's index equals the
			// progression index minus one: with progression index 10, finishing level 9 includes
			// them, while replaying level 3 leaves the zero defaults.
			record_level_values(data, true, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex - 1);
			int score = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore);
			// Stars are the integer value of the score tier for the current level score,
			// overwriting the "0" default set by record_level_values.
			ScoreTier star_count = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_score_tier(score);
			data[DATA_KEY_STARS_EARNED] = ((int)star_count).ToString();
			track_event(new MetricEventData("LevelCompleted", SUBTYPE_1_PROGRESSION, data), MetricsLevel.ALWAYS);
		}
		else if (source == LevelQuitSource.ExitDome)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			record_level_values(data, true, MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel);
			track_event(new MetricEventData("LevelQuit", SUBTYPE_1_PROGRESSION, data), MetricsLevel.ALWAYS);
		}

		Singleton<ABTestManager>.Instance.advance_to_state(null);
	}

	/// <summary>
	/// Updates the global progression index, then fires external trackers for fixed level
	/// milestones.
	/// </summary>
	private void on_level_progression_listener(int current_index, int delta)
	{
		Metrics.add_global_event_data(DATA_KEY_PROGRESSION_INDEX, current_index.ToString());

		if (Platforms.IsAmazon == false)
		{
			// The Tapjoy action is reported only on non-Amazon platforms and only when index 15 is
			// reached.
			if (current_index == 15)
			{
				TapjoyAdapter.action_complete(AppIDs.TapjoyPayPerActionID);
			}
		}

		if (current_index == 4 || current_index == 5 || current_index == 6 || current_index == 15)
		{
			// For example index 15 sends "LevelReached15"; other indices send only the player
			// level below.
			AppsFlyer.track_event(String.Format("LevelReached{0}", current_index));
		}

		AppsFlyer.track_player_level(current_index);
	}

	/// <summary>
	/// Refreshes only the global gem count; no separate event is tracked for the change.
	/// </summary>
	private void on_currency_premium_changed_listener(int new_amount, int delta, PlayerResourceSource source)
	{
		Metrics.add_global_event_data(DATA_KEY_GEMS, new_amount.ToString());
	}

	private void on_power_up_changed_listener(PlayerResourceType resource_type, int new_amount, int delta, PlayerResourceSource source)
	{
		set_power_up_amount_global_data(resource_type);
	}

	/// <summary>
	/// Ignores zero and negative changes and level score, so only gains of at least 1 are tracked.
	/// </summary>
	private void on_resource_changed_listener(PlayerResourceType player_resource_type, int new_amount, int delta, PlayerResourceSource source)
	{
		if (delta < 1)
		{
			return;
		}

		if (player_resource_type == PlayerResourceType.LevelScore)
		{
			return; // no event on level score
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		// The source is written as the enum member name, not the string from
		// PLAYER_RESOURCE_CHANGE_SOURCE.
		data[DATA_KEY_PLAYER_RESOURCE] = PLAYER_RESOURCE_NAME[player_resource_type];
		data[DATA_KEY_SOURCE] = source.ToString();
		data[DATA_KEY_AMOUNT] = delta.ToString();

		// Daily gift and notification sources get their own event names; every other source is
		// reported as ResourceGained.
		if (source == PlayerResourceSource.DailyGiftVideoSuccess || source == PlayerResourceSource.DailyGiftVideoFailed || source == PlayerResourceSource.DailyGift)
		{
			track_event(new MetricEventData("DailyGiftReward", SUBTYPE_1_RESOURCES, SUBTYPE_2_DAILY_GIFT, data), MetricsLevel.MEDIUM);
		}
		else if (source == PlayerResourceSource.Notifications || source == PlayerResourceSource.PushNotifications)
		{
			track_event(new MetricEventData("NotificationReward", SUBTYPE_1_RESOURCES, SUBTYPE_2_NOTIFICATIONS, data), MetricsLevel.MEDIUM);
		}
		else
		{
			track_event(new MetricEventData("ResourceGained", SUBTYPE_1_RESOURCES, data), MetricsLevel.MEDIUM);
		}
	}

	private void on_add_currency_premium_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();
		track_event(new MetricEventData("GemPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	private void on_add_lives_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.Lives).ToString();
		track_event(new MetricEventData("LivesPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	/// <summary>
	/// One payload dictionary is shared by the three product branches, so a product matching more
	/// than one type would carry keys from an earlier branch into a later event.
	/// </summary>
	private void on_product_purchased_listener(ProductBase product)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		// Player Resource
		ProductStandardPlayerResource player_resource = product as ProductStandardPlayerResource;
		if (player_resource != null)
		{
			string name = null;
			// Products granting a resource type with no name entry send no event and end the
			// method, so the later branches are not checked for them.
			if(!PLAYER_RESOURCE_NAME.TryGetValue(player_resource.Amount.PlayerResourceType, out name))
			{
				return;
			}

			// The package is "Tier" plus the variant's integer value, for example variant 2 gives
			// "Tier2".
			data[DATA_KEY_PACKAGE] = "Tier" + ((int)player_resource.ProductVariant).ToString();
			// Amount is the current balance of the price resource plus the price change amount: a
			// balance of 50 and a change amount of 20 give "70"; Cost is the change amount alone.
			data[DATA_KEY_AMOUNT] = string.Format("{0}", (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(player_resource.Price.PlayerResourceType) + player_resource.Price.ChangeAmount).ToString());
			data[DATA_KEY_COST] = string.Format("{0}", player_resource.Price.ChangeAmount.ToString());
			data[DATA_KEY_CP_SALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale).ToString();
			data[DATA_KEY_PLAYER_RESOURCE] = name;
			data[DATA_KEY_LEVEL] = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null ? string.Empty : MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.ObjectName;
			track_event(new MetricEventData("Purchase", SUBTYPE_1_RESOURCES, data), MetricsLevel.MEDIUM);
		}

		// Gems IAP
		ProductIAPCurrencyPremium iap_cp = product as ProductIAPCurrencyPremium;
		if (iap_cp != null)
		{
			// Is Starter Pack
			if ((int)iap_cp.ProductVariant >= 101)
			{
				// Starter packs use the variant's enum name, while the gem branch below uses its
				// integer value.
				data[DATA_KEY_PACKAGE] = "Variant" + iap_cp.ProductVariant.ToString();
				// Reports the A/B-configured starter pack contents string instead of a numeric
				// amount.
				data[DATA_KEY_AMOUNT] = ABVariables.STARTER_PACK_CONTENTS.Value;
				track_event(new MetricEventData("PurchaseStarterPack", SUBTYPE_1_MONETIZATION, data), MetricsLevel.HIGH);
			}
			// Just gems
			else
			{
				data[DATA_KEY_SALE] = iap_cp.IsOnSale.ToString();
				data[DATA_KEY_PACKAGE] = "Variant" + ((int)iap_cp.ProductVariant).ToString();
				data[DATA_KEY_AMOUNT] = iap_cp.Amount.ToString();
				data[DATA_KEY_CP_SALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale).ToString();
				track_event(new MetricEventData("PurchaseGems", SUBTYPE_1_MONETIZATION, data), MetricsLevel.HIGH);
			}
		}

		//Max Lives IAP
		ProductIAPLivesMax iap_lm = product as ProductIAPLivesMax;
		if (iap_lm != null)
		{
			// The name comes from the tap recorded by on_lives_max_iap_purchase_click and is
			// cleared afterwards so it is not reused for a later purchase.
			data[DATA_KEY_NAME] = m_lives_max_iap_source;
			track_event(new MetricEventData("MaxLivesPurchased", SUBTYPE_1_MONETIZATION, data), MetricsLevel.HIGH);
			m_lives_max_iap_source = string.Empty;
		}

	}

	private void on_cross_promo_clicked_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = CrossPromo.PackageName;
		track_event(new MetricEventData("CrossPromoButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_CROSS_PROMO, data), MetricsLevel.HIGH);
	}

	private void on_cross_promo_toggled_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = CrossPromo.PackageName;
		track_event(new MetricEventData("CrossPromoButtonDisplayed", SUBTYPE_1_UI, SUBTYPE_2_CROSS_PROMO, data), MetricsLevel.LOW);
	}

	private void on_daily_gift_clicked_listener()
	{
		track_event(new MetricEventData("DailyGiftButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_HUD), MetricsLevel.HIGH);
	}

	private void on_screen_map_starter_pack_click_listener()
	{
		track_event(new MetricEventData("MapStarterPackButtonTap", SUBTYPE_1_UI, SUBTYPE_2_STARTER_PACK), MetricsLevel.LOW);
	}

	private void on_screen_map_tapjoy_clicked_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		data[DATA_KEY_SOURCE] = Main.LastWebRedirectPlacementAlias;
		track_event(new MetricEventData("FreeGemsButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	/// <summary>
	/// Name is the fixed key string "CurrencyPremiumSaleButton" and the source is "HUD", not values
	/// read from the button.
	/// </summary>
	private void on_screen_map_gem_button_clicked_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = DATA_KEY_CP_SALE_BUTTON;
		data[DATA_KEY_SOURCE] = SUBTYPE_2_HUD;
		track_event(new MetricEventData("ButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	/// <summary>
	/// The pending, success and sale popup listeners send the same event with only the sale flag;
	/// the popup argument is not used.
	/// </summary>
	private void on_popup_tapjoy_pending_click_listener(PopupBase within_this_popup)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		track_event(new MetricEventData("FreeGemsButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	private void on_popup_tapjoy_success_click_listener(PopupBase within_this_popup)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		track_event(new MetricEventData("FreeGemsButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	private void on_popup_tapjoy_sale_click_listener(PopupBase within_this_popup)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		track_event(new MetricEventData("FreeGemsButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_HUD, data), MetricsLevel.HIGH);
	}

	/// <summary>
	/// Sends a funnel event only for tutorials with an entry in TUTORIAL_METRICS.
	/// </summary>
	private void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		string metric_name = null;

		if(!TUTORIAL_METRICS.TryGetValue(tutorial.GetType(), out metric_name))
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		// Play time is rounded up to whole seconds, so 61.2 s is sent as "62".
		data[DATA_KEY_TIME] = Mathf.CeilToInt(Main.PlayTimeSeconds).ToString();

		track_event(new MetricEventData(metric_name, SUBTYPE_1_FUNNELS, SUBTYPE_2_TUTORIAL, data), MetricsLevel.MEDIUM);
	}

	/// <summary>
	/// Only starter pack widgets and max-lives products are tracked; any other IAP widget click
	/// sends nothing.
	/// </summary>
	private void on_iap_purchase_click_listener(WidgetProductIAP widget)
	{
		if (widget is WidgetProductStarterPack)
		{
			on_starter_pack_purchase_click(widget as WidgetProductStarterPack);
			return;
		}

		if (widget.Product is ProductIAPLivesMax)
		{
			on_lives_max_iap_purchase_click(widget);
			return;
		}
	}

	/// <summary>
	/// The source is decided by which popup contains the widget; if neither is found, no event is
	/// sent and the stored source is left unchanged.
	/// </summary>
	private void on_lives_max_iap_purchase_click(WidgetProductIAP widget)
	{
		if (NGUITools.FindInParents<PopupCurrencyPremium>(widget.gameObject) != null) // Cp Shop Happened
		{
			m_lives_max_iap_source = SUBTYPE_2_SHOP;
			track_event(new MetricEventData("MaxLivesShopTapped", SUBTYPE_1_UI, SUBTYPE_2_SHOP), MetricsLevel.HIGH);
		}
		else if (NGUITools.FindInParents<PopupLivesMaxIAP>(widget.gameObject) != null) // This Popup Happened
		{
			m_lives_max_iap_source = "Popup";
			track_event(new MetricEventData("MaxLivesPopupTapped", SUBTYPE_1_UI), MetricsLevel.LOW);
		}
	}

	private void on_starter_pack_purchase_click(WidgetProductStarterPack widget)
	{
		// The source stays empty if the widget sits in neither the gem shop nor the starter pack
		// popup.
		string source = string.Empty;
		if (NGUITools.FindInParents<PopupCurrencyPremium>(widget.gameObject) != null)
		{
			source = "GemShop";
		}
		else if (NGUITools.FindInParents<PopupStarterPack>(widget.gameObject) != null)
		{
			source = "StarterPackPopup";
		}

		// The widget data must be a ProductIAPCurrencyPremium, or the dereference below throws.
		ProductIAPCurrencyPremium iap_cp = widget.Data as ProductIAPCurrencyPremium;

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = "Variant" + iap_cp.ProductVariant.ToString();
		data[DATA_KEY_AMOUNT] = ABVariables.STARTER_PACK_CONTENTS.Value;
		data[DATA_KEY_NAME] = source;
		track_event(new MetricEventData("StarterPackPurchaseButtonTap", SUBTYPE_1_UI, SUBTYPE_2_STARTER_PACK, data), MetricsLevel.LOW);
	}

	private void on_feedback_click_listener()
	{
		track_event(new MetricEventData("ContactUs", SUBTYPE_1_FEEDBACK), MetricsLevel.LOW);
	}

	private void on_power_up_incent_watch_listener(PowerUpBase power_up)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = power_up.PlayerResourceType.ToString();
		track_event(new MetricEventData("IncentPowerUpTapped", SUBTYPE_1_UI, SUBTYPE_2_POWER_UP_INCENT, data), MetricsLevel.MEDIUM);
	}
	
	private void on_power_up_incent_activated_listener(PowerUpBase power_up)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = power_up.PlayerResourceType.ToString();
		track_event(new MetricEventData("IncentPowerUpGranted", SUBTYPE_1_RESOURCES, SUBTYPE_2_POWER_UP_INCENT, data), MetricsLevel.MEDIUM);
	}

	private void on_rate_us_clicked_listener()
	{
		track_event(new MetricEventData("RateGame", SUBTYPE_1_FEEDBACK), MetricsLevel.LOW);
	}

	private void on_player_rating_changed_listener(float player_rating)
	{
		Metrics.add_global_event_data(DATA_KEY_PLAYER_RATING, player_rating.ToString());
	}

	/// <summary>
	/// Notifications without a positive change amount are reported with resource "Null" and amount
	/// "1".
	/// </summary>
	private void on_game_notification_processed_listener(GameNotificationBase notif)
	{
		string player_resource = "Null";
		string amount = "1";

		if (notif.PlayerResource.ChangeAmount > 0)
		{
			amount = notif.PlayerResource.ChangeAmount.ToString();
			// A positive change of an unnamed resource type drops the event; for example 3 Lives
			// gives "Lives" and "3".
			if (!PLAYER_RESOURCE_NAME.TryGetValue(notif.PlayerResource.PlayerResourceType, out player_resource))
			{
				return;
			}
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = notif.NotificationType.ToString();
		data[DATA_KEY_PLAYER_RESOURCE] = player_resource;
		data[DATA_KEY_AMOUNT] = amount;

		// The notifications category string is passed as the primary type here, with no secondary
		// type.
		track_event(new MetricEventData("Local", SUBTYPE_2_NOTIFICATIONS, data), MetricsLevel.MEDIUM);
	}

	/// <summary>
	/// Non-positive rewards are skipped, and a provider name containing "Tapjoy" (a case-sensitive
	/// match) routes to the offer-wall event; all others count as a completed video.
	/// </summary>
	private void on_incentivized_award_points_listener(ref RewardInfo info)
	{
		if (info.m_reward_amount <= 0)
		{
			return;
		}

		if (info.m_provider_name.Contains("Tapjoy"))
		{
			track_tapjoy_points_awarded(info.m_reward_amount);
		}
		else
		{
			track_video_points_awarded(info.m_reward_amount);
		}
	}

	private void on_cross_promo_download_listener(string package_name)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = package_name;
		track_event(new MetricEventData("CrossPromoDownloadButtonTapped", SUBTYPE_1_UI, SUBTYPE_2_CROSS_PROMO, data), MetricsLevel.ALWAYS);
	}

	private void on_cross_promo_decline_listener(string package_name)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = package_name;
		track_event(new MetricEventData("CrossPromoPopupClosed", SUBTYPE_1_UI, SUBTYPE_2_CROSS_PROMO, data), MetricsLevel.LOW);
	}

	private void on_cross_promo_installed_listener(string package_name)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PACKAGE] = package_name;
		track_event(new MetricEventData("CrossPromoInstall", SUBTYPE_1_UI, SUBTYPE_2_CROSS_PROMO, data), MetricsLevel.ALWAYS);
	}

	private void track_video_points_awarded(int points)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = points.ToString();
		track_event(new MetricEventData("VideoCompleted", SUBTYPE_1_FREE_OFFERS, data), MetricsLevel.LOW);
	}

	private void track_tapjoy_points_awarded(int points)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = points.ToString();
		data[DATA_KEY_TAPJOYSALE_ACTIVE] = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale).ToString();
		data[DATA_KEY_SOURCE] = Main.LastWebRedirectPlacementAlias;
		track_event(new MetricEventData("OfferWallOfferCompleted", SUBTYPE_1_FREE_OFFERS, data), MetricsLevel.LOW);
	}

	private void on_app_request_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = friends.Count.ToString();
		track_event(new MetricEventData("RequestsSent", SUBTYPE_1_FACEBOOK, data), MetricsLevel.HIGH);
	}

	private void on_app_invite_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = friends.Count.ToString();
		data[DATA_KEY_SOURCE] = SocialManager.LastPlaceInviteWasClicked.ToString();
		track_event(new MetricEventData("InvitesSent", SUBTYPE_1_SOCIAL, SUBTYPE_1_FACEBOOK, data), MetricsLevel.MEDIUM);
		// The stored invite source is reset after reporting, so a later invite with no new click
		// reports Invalid.
		SocialManager.LastPlaceInviteWasClicked = SocialManager.InviteSource.Invalid;
	}

	/// <summary>
	/// Reported as a Purchase event under the "Roadblock" resource name, with the lock price as the
	/// cost.
	/// </summary>
	private void on_roadblock_bypass_listener(LevelLock the_roadblock)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_PLAYER_RESOURCE] = "Roadblock";
		data[DATA_KEY_COST] = the_roadblock.Price.ToString();
		track_event(new MetricEventData("Purchase", SUBTYPE_1_RESOURCES, data), MetricsLevel.MEDIUM);
	}

	/// <summary>
	/// The only place in this class that sets the initialized flag; it then flushes events queued
	/// up to this point.
	/// </summary>
	private void on_advertiser_id_obtained_listener(string id)
	{
		Metrics.initialize(id, Main.IsFirstSession, UnityEngine.Debug.isDebugBuild);
		
		s_metrics_initialized = true;
		send_queued_events();
	}

	/// <summary>
	/// Only ball-launch and pre-launch activations are tracked; every other activation type returns
	/// early.
	/// </summary>
	private void on_power_up_used_listener(PowerUpBase the_power_up_used)
	{
		if (the_power_up_used.PowerUpActivationType != PowerUpActivationType.BallLaunch &&
			the_power_up_used.PowerUpActivationType != PowerUpActivationType.PreLaunch)
		{
			return;
		}

		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = the_power_up_used.PlayerResourceType.ToString();

		// Pre-launch activations use the PreLaunch subtype plus the number of balls used so far;
		// ball-launch activations use the PreLevel subtype.
		if (the_power_up_used.PowerUpActivationType == PowerUpActivationType.PreLaunch)
		{
			data[DATA_KEY_BALL_NUMBER] = MonoBehaviourSingleton<BallManager>.Instance.BallsUsed.ToString();
			track_event(new MetricEventData("PowerUpActivated", SUBTYPE_1_UI, SUBTYPE_2_PRELAUNCH, data), MetricsLevel.MEDIUM);
		}
		else
		{
			track_event(new MetricEventData("PowerUpActivated", SUBTYPE_1_UI, SUBTYPE_2_PRELEVEL, data), MetricsLevel.MEDIUM);
		}
	}

	private void on_facebook_portrait_clicked_listener(LevelDefinition level, GCFacebookFriend friend)
	{
		track_event(new MetricEventData("MapFriendPortraitTapped", SUBTYPE_1_UI, SUBTYPE_1_FACEBOOK), MetricsLevel.MEDIUM);
	}

	private void on_mystery_gifts_sent_listener(PopupFacebookSendGifts.SendGiftsOrigin attribution, int total_gifts_sent)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_AMOUNT] = total_gifts_sent.ToString();
		data[DATA_KEY_SOURCE] = attribution.ToString();
		track_event(new MetricEventData("MysteryGiftSent", SUBTYPE_1_SOCIAL, SUBTYPE_1_FACEBOOK, data), MetricsLevel.MEDIUM);
	}

	private void on_internal_interstitial_show_listener(InternalInterstitial interstitial)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = interstitial.Identifier;
		data[DATA_KEY_PLACEMENT_ALIAS] = interstitial.PlacementAlias;
		data[DATA_KEY_PLACEMENT_ID] = interstitial.PlacementID;
		track_event(new MetricEventData("Displayed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data), MetricsLevel.MEDIUM);
	}

	private void on_internal_interstitial_dismiss_listener(InternalInterstitial interstitial)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = interstitial.Identifier;
		data[DATA_KEY_PLACEMENT_ALIAS] = interstitial.PlacementAlias;
		data[DATA_KEY_PLACEMENT_ID] = interstitial.PlacementID;
		track_event(new MetricEventData("Dismissed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data), MetricsLevel.MEDIUM);
	}

	private void on_internal_interstitial_click_listener(InternalInterstitial interstitial, string button_identifier)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = interstitial.Identifier;
		data[DATA_KEY_PLACEMENT_ALIAS] = interstitial.PlacementAlias;
		data[DATA_KEY_PLACEMENT_ID] = interstitial.PlacementID;
		data[DATA_KEY_BUTTON_NAME] = button_identifier;
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_DIALOGS, data), MetricsLevel.MEDIUM);
	}

	private void on_achievements_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_BUTTON_NAME] = "Achievements";
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_SECONDARY_SOCIAL, data), MetricsLevel.MEDIUM);
	}

	private void on_leaderboards_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_BUTTON_NAME] = "Leaderboards";
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_SECONDARY_SOCIAL, data), MetricsLevel.MEDIUM);
	}

	private void on_signout_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_BUTTON_NAME] = "SignOut";
		track_event(new MetricEventData("Pressed", SUBTYPE_1_UI, SUBTYPE_2_SECONDARY_SOCIAL, data), MetricsLevel.MEDIUM);
	}

	/// <summary>
	/// Returns if sending is not allowed; otherwise, since the flag is set, each re-tracked event
	/// goes straight to Metrics instead of back into the queue, so the loop ends.
	/// </summary>
	private void send_queued_events()
	{
		if (s_metrics_initialized == false || s_is_queueing_events == true)
		{
			return;
		}

		while (s_event_queue.Count > 0)
		{
			EventDataAndLevel data_and_level = s_event_queue.Dequeue();
			track_event(data_and_level.Data, data_and_level.Level);
		}
	}

	/// <summary>
	/// Registers this component as the singleton instance when Unity awakens it.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<GameMetrics>.Instance = this;

		if (System.Enum.GetValues(typeof(PlayerResourceSource)).Length - 1 != GameMetrics.PLAYER_RESOURCE_CHANGE_SOURCE.Count)
		{
			
		}
	}

	/// <summary>
	/// Holds an event and its level together while it waits in s_event_queue, since
	/// Metrics.track_event needs both.
	/// </summary>
	private class EventDataAndLevel
	{
		internal EventDataAndLevel(MetricEventData data, MetricsLevel level)
		{
			Data = data;
			Level = level;
		}

		public MetricEventData Data { get; private set; }
		public MetricsLevel Level { get; private set; }
	}
}
