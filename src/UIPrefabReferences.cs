/*
 * Maps UI component types to serialized prefab resource ids and instantiates prefabs by type.
 * setup fills the static map from the inspector-assigned fields and then calls each tutorial
 * type's static register method. instantiate must not run before setup, because the map is null
 * until then. instantiate<T> looks up the id for T and loads the prefab through ResourceManager.
 * It then either hands the prefab to instantiate_singleton or clones it and returns its T
 * component; the anchor overload clones and parents the result. validate, in the editor only, logs
 * whether each prefab's file name matches its mapped type's name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using CoreTech;
using EnumFactory;
using GameCore;
using UnityEngine;

// Respoonsible for keeping references to all UI Prefabs.
// Supports the instantiation of prefabs directly.

// The default mode for instantiate is singleton = true.

public class UIPrefabReferences : MonoBehaviourSingleton<UIPrefabReferences>
{
	#region Prefabs

	/// <summary>
	/// Each field is filled in the inspector and used only through the entry setup makes for it.
	/// Adding a prefab therefore needs both a field here and an Add call in setup.
	/// </summary>
	[SerializeField] private ResourceID m_flyoff_popup_currency_premium_00;
	[SerializeField] private ResourceID m_flyoff_popup_currency_premium_01;
	[SerializeField] private ResourceID m_flyoff_popup_lives;
	[SerializeField] private ResourceID m_flyoff_popup_power_up;
	[SerializeField] private ResourceID m_flyoff_screen_currency_premium;
	[SerializeField] private ResourceID m_flyoff_screen_level_ball;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_00;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_01;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_02;
	[SerializeField] private ResourceID m_flyoff_screen_power_up;
	[SerializeField] private ResourceID m_flyoff_text_down;
	[SerializeField] private ResourceID m_flyoff_text_down_paddle;
	[SerializeField] private ResourceID m_flyoff_text_up;
	[SerializeField] private ResourceID m_hud_bottom;
	[SerializeField] private ResourceID m_hud_top;
	[SerializeField] private ResourceID m_popup_bootstrap;
	[SerializeField] private ResourceID m_popup_confirmation;
	[SerializeField] private ResourceID m_popup_cross_promo;
	[SerializeField] private ResourceID m_popup_currency_premium;
	[SerializeField] private ResourceID m_popup_daily_gift;
	[SerializeField] private ResourceID m_popup_daily_gift_reward;
	[SerializeField] private ResourceID m_popup_facebook_connected;
	[SerializeField] private ResourceID m_popup_facebook_connecting;
	[SerializeField] private ResourceID m_popup_facebook_inbox;
	[SerializeField] private ResourceID m_popup_facebook_info;
	[SerializeField] private ResourceID m_popup_facebook_limit_reached;
	[SerializeField] private ResourceID m_popup_facebook_request;
	[SerializeField] private ResourceID m_popup_gem_sale;
	[SerializeField] private ResourceID m_popup_generic_message;
	[SerializeField] private ResourceID m_popup_level_complete;
	[SerializeField] private ResourceID m_popup_level_failed;
	[SerializeField] private ResourceID m_popup_level_lose;
	[SerializeField] private ResourceID m_popup_level_objective;
	[SerializeField] private ResourceID m_popup_level_ready;
	[SerializeField] private ResourceID m_popup_level_won;
	[SerializeField] private ResourceID m_popup_lives;
	[SerializeField] private ResourceID m_popup_lives_max_iap;
	[SerializeField] private ResourceID m_popup_no_internet;
	[SerializeField] private ResourceID m_popup_out_of_balls;
	[SerializeField] private ResourceID m_popup_power_up_incent;
	[SerializeField] private ResourceID m_popup_power_up_pre_launch;
	[SerializeField] private ResourceID m_popup_power_up_pre_level;
	[SerializeField] private ResourceID m_popup_power_up_tip;
	[SerializeField] private ResourceID m_popup_power_up_unlocked;
	[SerializeField] private ResourceID m_popup_purchased_failed;
	[SerializeField] private ResourceID m_popup_purchase_successful;
	[SerializeField] private ResourceID m_popup_purchases_restored;
	[SerializeField] private ResourceID m_popup_quit_game;
	[SerializeField] private ResourceID m_popup_quit_level;
	[SerializeField] private ResourceID m_popup_rate_us;
	[SerializeField] private ResourceID m_popup_settings;
	[SerializeField] private ResourceID m_popup_so_close;
	[SerializeField] private ResourceID m_popup_starter_pack;
	[SerializeField] private ResourceID m_popup_story_progression;
	[SerializeField] private ResourceID m_popup_tapjoy_pending;
	[SerializeField] private ResourceID m_popup_tapjoy_success;
	[SerializeField] private ResourceID m_popup_tapjoy_sale;
	[SerializeField] private ResourceID m_popup_unlock_level;
	[SerializeField] private ResourceID m_popup_unlock_level_complete;
	[SerializeField] private ResourceID m_popup_video_not_ready;
	[SerializeField] private ResourceID m_popup_facebook_portrait_send_gifts;
	[SerializeField] private ResourceID m_popup_facebook_send_gifts;
	[SerializeField] private ResourceID m_popup_secondary_social;
	[SerializeField] private ResourceID m_screen_login;
	[SerializeField] private ResourceID m_screen_map;
	[SerializeField] private ResourceID m_toaster;
	[SerializeField] private ResourceID m_tutorial_power_up_explosive_barrel;
	[SerializeField] private ResourceID m_tutorial_power_up_level_balls;
	[SerializeField] private ResourceID m_tutorial_power_up_meteor_storm;
	[SerializeField] private ResourceID m_tutorial_power_up_fireball;
	[SerializeField] private ResourceID m_tutorial_power_up_lightning_ball;
	[SerializeField] private ResourceID m_tutorial_power_up_magnet_paddle;
	[SerializeField] private ResourceID m_tutorial_power_up_magic_missile;
	[SerializeField] private ResourceID m_tutorial_power_up_multi_ball;
	[SerializeField] private ResourceID m_tutorial_power_up_slow_field;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_all;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_boss;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_minions;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_targets;
	[SerializeField] private ResourceID m_tutorial_level_type_rescue_targets;
	[SerializeField] private ResourceID m_tutorial_world_object_air_jet;
	[SerializeField] private ResourceID m_tutorial_world_object_anisotropic;
	[SerializeField] private ResourceID m_tutorial_world_object_boss_dragon;
	[SerializeField] private ResourceID m_tutorial_world_object_elemental;
	[SerializeField] private ResourceID m_tutorial_world_object_enemy_fishing_1x2;
	[SerializeField] private ResourceID m_tutorial_world_object_enemy_fishing_2x2;
	[SerializeField] private ResourceID m_tutorial_world_object_enemy_lava_2x2;
	[SerializeField] private ResourceID m_tutorial_world_object_explosive;
	[SerializeField] private ResourceID m_tutorial_world_object_fogger;
	[SerializeField] private ResourceID m_tutorial_world_object_lock;
	[SerializeField] private ResourceID m_tutorial_world_object_spawner_mushroom;
	[SerializeField] private ResourceID m_tutorial_world_object_spawner_desert;
	[SerializeField] private ResourceID m_tutorial_world_object_turret_dumbfire;
	[SerializeField] private ResourceID m_tutorial_world_object_turret_homing;
	[SerializeField] private ResourceID m_tutorial_input_gesture;
	[SerializeField] private ResourceID m_tutorial_daily_gift;
	[SerializeField] private ResourceID m_tutorial_starter_pack;
	[SerializeField] private ResourceID m_tutorial_tapjoy;
	[SerializeField] private ResourceID m_widget_debug;

	#endregion Prefabs

	#region Registry

	/// <summary>
	/// Static and shared by all callers. It is null until setup runs and is replaced with a new map
	/// on every setup call, so a second setup call does not throw on duplicate keys.
	/// </summary>
	private static Dictionary<Type, ResourceID> s_prefab_mappings = null;

	#endregion Registry

	#region Instantiation

	/// <summary>
	/// Returns null when T has no entry or the prefab fails to load. singleton defaults to true, so
	/// a plain instantiate&lt;T&gt;() goes through instantiate_singleton.
	/// </summary>
	public static T instantiate<T>(bool singleton = true) where T : MonoBehaviour
	{
		// Find the path.
		ResourceID l_id = null;
		// The key is the exact type T, so a subclass of a mapped type has no entry and gets null.
		// If setup has not run, the map is null and this call throws NullReferenceException.
		if (!s_prefab_mappings.TryGetValue(typeof(T), out l_id))
		{
			// No entry means T was never added in setup.
			return null;
		}

		// Instantiate the resource.
		GameObject l_obj = ResourceManager.Instance.load_prefab(l_id);
		// A null prefab ends the call before anything is created.
		if (l_obj == null)
		{
			return null;
		}

		// Singletons or not.
		if (singleton)
		{
			// This branch creates no clone itself; creation is left to instantiate_singleton.
			return l_obj.instantiate_singleton<T>();
		}
		else
		{
			// Instantiate clones the loaded prefab into the scene. l_obj.gameObject is l_obj
			// itself, since a GameObject's gameObject property returns that same object.
			GameObject l_game_object = (GameObject)GameObject.Instantiate(l_obj.gameObject);
			// GetComponent<T> searches only the root of the clone, so T must sit on the prefab's
			// top object to be returned.
			return (l_game_object == null) ? null : l_game_object.GetComponent<T>();
		}
	}

	/// <summary>
	/// Always creates a new clone, never taking the singleton path, and places it under anchor. It
	/// returns null under the same conditions as the other overload, and in that case nothing is
	/// parented.
	/// </summary>
	public static T instantiate<T>(Transform anchor) where T : MonoBehaviour
	{
		T l_obj = instantiate<T>(false);
		if (l_obj != null)
		{
			// Assigning Transform.parent keeps the world position, so the local values change
			// relative to anchor. reset_locals runs afterwards, so whatever it sets is measured
			// from the anchor.
			l_obj.transform.parent = anchor;
			GameHelper.reset_locals(l_obj.transform);
		}

		return l_obj;
	}

	#endregion Instantiation

	#region Initialization

	/// <summary>
	/// Must run before any instantiate call. Dictionary.Add throws ArgumentException on a repeated
	/// key, so each type can appear only once in this list. Adding the same type twice stops setup
	/// partway, and register_tutorials never runs.
	/// </summary>
	public void setup()
	{
		s_prefab_mappings = new Dictionary<Type, ResourceID>();

		// Each Add pairs a component type with its prefab field; for example,
		// instantiate<FlyoffTextUp>() loads m_flyoff_text_up.
		s_prefab_mappings.Add(typeof(FlyoffPopupCurrencyPremium00), m_flyoff_popup_currency_premium_00);
		s_prefab_mappings.Add(typeof(FlyoffPopupCurrencyPremium01), m_flyoff_popup_currency_premium_01);
		s_prefab_mappings.Add(typeof(FlyoffPopupLives), m_flyoff_popup_lives);
		s_prefab_mappings.Add(typeof(FlyoffPopupPowerUp), m_flyoff_popup_power_up);
		s_prefab_mappings.Add(typeof(FlyoffScreenCurrencyPremium), m_flyoff_screen_currency_premium);
		s_prefab_mappings.Add(typeof(FlyoffScreenLevelBall), m_flyoff_screen_level_ball);
		s_prefab_mappings.Add(typeof(FlyoffScreenLevelScore00), m_flyoff_screen_level_score_00);
		s_prefab_mappings.Add(typeof(FlyoffScreenLevelScore01), m_flyoff_screen_level_score_01);
		s_prefab_mappings.Add(typeof(FlyoffScreenLevelScore02), m_flyoff_screen_level_score_02);
		s_prefab_mappings.Add(typeof(FlyoffScreenPowerUp), m_flyoff_screen_power_up);
		s_prefab_mappings.Add(typeof(FlyoffTextDown), m_flyoff_text_down);
		s_prefab_mappings.Add(typeof(FlyoffTextDownPaddle), m_flyoff_text_down_paddle);
		s_prefab_mappings.Add(typeof(FlyoffTextUp), m_flyoff_text_up);
		s_prefab_mappings.Add(typeof(HUDBottom), m_hud_bottom);
		s_prefab_mappings.Add(typeof(HUDTop), m_hud_top);
		s_prefab_mappings.Add(typeof(PopupBootstrap), m_popup_bootstrap);
		s_prefab_mappings.Add(typeof(PopupConfirmation), m_popup_confirmation);
		s_prefab_mappings.Add(typeof(PopupCrossPromo), m_popup_cross_promo);
		s_prefab_mappings.Add(typeof(PopupCurrencyPremium), m_popup_currency_premium);
		s_prefab_mappings.Add(typeof(PopupDailyGift), m_popup_daily_gift);
		s_prefab_mappings.Add(typeof(PopupDailyGiftReward), m_popup_daily_gift_reward);
		s_prefab_mappings.Add(typeof(PopupFacebookConnected), m_popup_facebook_connected);
		s_prefab_mappings.Add(typeof(PopupFacebookConnecting), m_popup_facebook_connecting);
		s_prefab_mappings.Add(typeof(PopupFacebookInbox), m_popup_facebook_inbox);
		s_prefab_mappings.Add(typeof(PopupFacebookInfo), m_popup_facebook_info);
		s_prefab_mappings.Add(typeof(PopupFacebookLimitReached), m_popup_facebook_limit_reached);
		s_prefab_mappings.Add(typeof(PopupFacebookRequest), m_popup_facebook_request);
		s_prefab_mappings.Add(typeof(PopupGemSale), m_popup_gem_sale);
		s_prefab_mappings.Add(typeof(PopupGenericMessage), m_popup_generic_message);
		s_prefab_mappings.Add(typeof(PopupLevelComplete), m_popup_level_complete);
		s_prefab_mappings.Add(typeof(PopupLevelFailed), m_popup_level_failed);
		s_prefab_mappings.Add(typeof(PopupLevelLose), m_popup_level_lose);
		s_prefab_mappings.Add(typeof(PopupLevelObjective), m_popup_level_objective);
		s_prefab_mappings.Add(typeof(PopupLevelReady), m_popup_level_ready);
		s_prefab_mappings.Add(typeof(PopupLevelWon), m_popup_level_won);
		s_prefab_mappings.Add(typeof(PopupLives), m_popup_lives);
		s_prefab_mappings.Add(typeof(PopupLivesMaxIAP), m_popup_lives_max_iap);
		s_prefab_mappings.Add(typeof(PopupNoInternet), m_popup_no_internet);
		s_prefab_mappings.Add(typeof(PopupOutOfBalls), m_popup_out_of_balls);
		s_prefab_mappings.Add(typeof(PopupPowerUpIncent), m_popup_power_up_incent);
		s_prefab_mappings.Add(typeof(PopupPowerUpPreLaunch), m_popup_power_up_pre_launch);
		s_prefab_mappings.Add(typeof(PopupPowerUpPreLevel), m_popup_power_up_pre_level);
		s_prefab_mappings.Add(typeof(PopupPowerUpTip), m_popup_power_up_tip);
		s_prefab_mappings.Add(typeof(PopupPowerUpUnlocked), m_popup_power_up_unlocked);
		// The field name and the type name are spelled differently here. The pairing is what
		// instantiate uses, while validate compares the type name with the prefab's file name, not
		// with the field name.
		s_prefab_mappings.Add(typeof(PopupPurchaseFailed), m_popup_purchased_failed);
		s_prefab_mappings.Add(typeof(PopupPurchaseSuccessful), m_popup_purchase_successful);
		s_prefab_mappings.Add(typeof(PopupPurchasesRestored), m_popup_purchases_restored);
		s_prefab_mappings.Add(typeof(PopupQuitGame), m_popup_quit_game);
		s_prefab_mappings.Add(typeof(PopupQuitLevel), m_popup_quit_level);
		s_prefab_mappings.Add(typeof(PopupRateUs), m_popup_rate_us);
		s_prefab_mappings.Add(typeof(PopupSettings), m_popup_settings);
		s_prefab_mappings.Add(typeof(PopupSoClose), m_popup_so_close);
		s_prefab_mappings.Add(typeof(PopupStarterPack), m_popup_starter_pack);
		s_prefab_mappings.Add(typeof(PopupStoryProgression), m_popup_story_progression);
		s_prefab_mappings.Add(typeof(PopupTapjoyPending), m_popup_tapjoy_pending);
		s_prefab_mappings.Add(typeof(PopupTapjoySuccess), m_popup_tapjoy_success);
		s_prefab_mappings.Add(typeof(PopupTapjoySale), m_popup_tapjoy_sale);
		s_prefab_mappings.Add(typeof(PopupUnlockLevel), m_popup_unlock_level);
		s_prefab_mappings.Add(typeof(PopupUnlockLevelComplete), m_popup_unlock_level_complete);
		s_prefab_mappings.Add(typeof(PopupVideoNotReady), m_popup_video_not_ready);
		s_prefab_mappings.Add(typeof(PopupFacebookPortraitSendGifts), m_popup_facebook_portrait_send_gifts);
		s_prefab_mappings.Add(typeof(PopupFacebookSendGifts), m_popup_facebook_send_gifts);
		s_prefab_mappings.Add(typeof(PopupSecondarySocial), m_popup_secondary_social);
		s_prefab_mappings.Add(typeof(ScreenLogin), m_screen_login);
		s_prefab_mappings.Add(typeof(ScreenMap), m_screen_map);
		s_prefab_mappings.Add(typeof(Toaster), m_toaster);
		s_prefab_mappings.Add(typeof(TutorialPowerUpExplosiveBarrel), m_tutorial_power_up_explosive_barrel);
		s_prefab_mappings.Add(typeof(TutorialPowerUpLevelBalls), m_tutorial_power_up_level_balls);
		s_prefab_mappings.Add(typeof(TutorialPowerUpMeteorStorm), m_tutorial_power_up_meteor_storm);
        s_prefab_mappings.Add(typeof(TutorialPowerUpFireball), m_tutorial_power_up_fireball);
        s_prefab_mappings.Add(typeof(TutorialPowerUpLightningBall), m_tutorial_power_up_lightning_ball);
        s_prefab_mappings.Add(typeof(TutorialPowerUpMagnetPaddle), m_tutorial_power_up_magnet_paddle);
		s_prefab_mappings.Add(typeof(TutorialPowerUpMagicMissile), m_tutorial_power_up_magic_missile);
		s_prefab_mappings.Add(typeof(TutorialPowerUpMultiBall), m_tutorial_power_up_multi_ball);
        s_prefab_mappings.Add(typeof(TutorialPowerUpSlowField), m_tutorial_power_up_slow_field);
        s_prefab_mappings.Add(typeof(TutorialLevelTypeDestroyAll), m_tutorial_level_type_destroy_all);
		s_prefab_mappings.Add(typeof(TutorialLevelTypeDestroyBoss), m_tutorial_level_type_destroy_boss);
		s_prefab_mappings.Add(typeof(TutorialLevelTypeDestroyMinions), m_tutorial_level_type_destroy_minions);
		s_prefab_mappings.Add(typeof(TutorialLevelTypeDestroyTargets), m_tutorial_level_type_destroy_targets);
		s_prefab_mappings.Add(typeof(TutorialLevelTypeRescueTargets), m_tutorial_level_type_rescue_targets);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectAirJet), m_tutorial_world_object_air_jet);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectAnisotropic), m_tutorial_world_object_anisotropic);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectBossDragon), m_tutorial_world_object_boss_dragon);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectElemental), m_tutorial_world_object_elemental);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectEnemyFishing1x2), m_tutorial_world_object_enemy_fishing_1x2);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectEnemyFishing2x2), m_tutorial_world_object_enemy_fishing_2x2);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectEnemyLava2x2), m_tutorial_world_object_enemy_lava_2x2);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectExplosive), m_tutorial_world_object_explosive);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectFogger), m_tutorial_world_object_fogger);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectLock), m_tutorial_world_object_lock);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectSpawnerMushroom), m_tutorial_world_object_spawner_mushroom);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectSpawnerDesert), m_tutorial_world_object_spawner_desert);
        s_prefab_mappings.Add(typeof(TutorialWorldObjectTurretDumbfire), m_tutorial_world_object_turret_dumbfire);
		s_prefab_mappings.Add(typeof(TutorialWorldObjectTurretHoming), m_tutorial_world_object_turret_homing);

		s_prefab_mappings.Add(typeof(TutorialInputGesture), m_tutorial_input_gesture);

		s_prefab_mappings.Add(typeof(TutorialDailyGift), m_tutorial_daily_gift);
		s_prefab_mappings.Add(typeof(TutorialStarterPack), m_tutorial_starter_pack);
		s_prefab_mappings.Add(typeof(TutorialTapjoy), m_tutorial_tapjoy);

        // register_tutorials, called next, walks the finished map. New entries must therefore be
        // added above it to have their register method invoked.
        s_prefab_mappings.Add(typeof(WidgetDebug), m_widget_debug);

        // Special initializations.
        register_tutorials();
	}
	
	/// <summary>
	/// Editor only; calls are dropped elsewhere. Logs, for each entry, whether the type name equals
	/// the last segment of the resource path; it only logs and changes nothing.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void validate()
	{
		// Iterates in the dictionary's enumeration order, so the log lines follow no guaranteed
		// order.
		foreach (var l_kvp in s_prefab_mappings)
		{
			// Type.ToString returns the namespace-qualified name. A type inside a namespace, such
			// as Game.PopupSettings, is therefore reported as a mismatch against PopupSettings.
			string l_class_name = l_kvp.Key.ToString();
			string l_path = ResourceRecords.Instance.get_path(l_kvp.Value);
			// Takes the text after the last slash: UI/Popups/PopupSettings gives PopupSettings.
			// With no slash, LastIndexOf returns -1 and the whole path is kept.
			string l_prefab_name = l_path.Substring(l_path.LastIndexOf('/') + 1);
			// string.Equals here is ordinal and case-sensitive, so popupsettings and PopupSettings
			// count as a mismatch.
			if (!l_class_name.Equals(l_prefab_name))
			{
                // Mismatches carry a >> prefix so they stand out in the Resources-filtered log.
                Log.debug_filter(">> Component [" + l_class_name + "] mismatches prefab name [" + l_prefab_name + "]!", LogFilter.Resources);
			}
			else
			{
                Log.debug_filter("Component [" + l_class_name + "] matches prefab name [" + l_prefab_name + "]", LogFilter.Resources);
			}
		}
	}

	/// <summary>
	/// Uses reflection so each tutorial class registers itself without setup naming it. It runs
	/// once per setup call, so calling setup twice runs every register method twice.
	/// </summary>
	private void register_tutorials()
	{
		foreach (var l_kvp in s_prefab_mappings)
		{
			// IsSubclassOf is false for TutorialBase itself and for non-tutorial types. Only
			// derived tutorial classes are considered, including indirect subclasses.
			if (l_kvp.Key.IsSubclassOf(typeof(TutorialBase)))
			{
				// GetMethod(string) finds only public methods, static or instance, so a type
				// without a public register is skipped. More than one public overload named
				// register throws AmbiguousMatchException.
				MethodInfo l_method = l_kvp.Key.GetMethod("register");
				if (l_method != null)
				{
					// Invoked with no target and no arguments, so register must be static and take
					// no parameters; otherwise Invoke throws and setup stops. Any exception thrown
					// inside register comes out wrapped in TargetInvocationException.
					l_method.Invoke(null, null);
				}
			}
		}
	}
	#endregion Initialization

	/// <summary>
	/// Assigns this component as the shared instance, so UIPrefabReferences.Instance returns it.
	/// setup is not called here and must still be run separately before any instantiate.
	/// </summary>
	private void Awake()
    {
        MonoBehaviourSingleton<UIPrefabReferences>.Instance = this;
    }
}
