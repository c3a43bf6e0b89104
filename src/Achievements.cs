/*
 * Tracks achievement and leaderboard progress. on_setup registers every achievement with
 * AchievementsManager, using saved counters and LevelManager totals, posts the two leaderboard
 * totals, and subscribes to game events. The listeners then raise a counter, push the new progress
 * through update_incremental_achievements or AchievementsManager.update_progress, and write the
 * counter back with SaveSystem. A finished platform login reruns update_achievements to push all
 * current progress. on_setup reads the LevelManager singleton directly, so that instance must
 * exist first, and each call adds another subscription to every static event it hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements
{
    /// <summary>
    /// Pairs an achievement id with the target Value its progress must reach; within an incremental
    /// group, Value is also the threshold the helpers compare progress against.
    /// </summary>
    public struct AchievementData
    {
        public readonly string Id;
        public readonly float Value;

        public AchievementData(string id, float value)
        {
            Id = id;
            Value = value;
        }
    }

    /// <summary>
    /// Keys for the counters this class persists; the level and star totals are not stored under
    /// these keys but read from LevelManager.
    /// </summary>
    private const string TOTAL_POWER_UPS_USED_SAVE_KEY = "Achievements::PowerUpsUsed";
    private const string TOTAL_MINITAURS_DEFEATED_SAVE_KEY = "Achievements::MinitaursDefeated";
    private const string TOTAL_PAINGUINS_DEFEATED_SAVE_KEY = "Achievements::PainguinsDefeated";
    private const string TOTAL_BABY_DRAGONS_DEFEATED_SAVE_KEY = "Achievements::BabyDragonsDefeated";
    private const string HIGHEST_BOUNCE_STREAK_SAVE_KEY = "Achievements::HighestBounceStreak";

    /// <summary>
    /// Adapter names passed with every leaderboard post.
    /// </summary>
    private static readonly List<string> LEADERBOARD_ADAPTERS = new List<string> { "GameCenterLeaderboardsAdapter", "GooglePlayGamesLeaderboardsAdapter" };

    /// <summary>
    /// The tiers of each incremental group must stay in ascending Value order in their arrays
    /// below, because both incremental helpers stop scanning at the first tier whose Value exceeds
    /// the progress.
    /// </summary>
    public static readonly AchievementData ACHIEVEMENT_LEVEL_COMPLETE_15 = new AchievementData("Brick Cleaner", 15);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_COMPLETE_45 = new AchievementData("Brick Basher", 45);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_COMPLETE_90 = new AchievementData("Brick Slayer", 90);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_COMPLETE_150 = new AchievementData("Brick Destroyer", 150);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_COMPLETE_210 = new AchievementData("Brick Annihilator", 210);

    public static readonly AchievementData ACHIEVEMENT_STARS_EARNED_45 = new AchievementData("Birth of a Star", 45);
    public static readonly AchievementData ACHIEVEMENT_STARS_EARNED_135 = new AchievementData("Rising Star", 135);
    public static readonly AchievementData ACHIEVEMENT_STARS_EARNED_270 = new AchievementData("Superstar", 270);
    public static readonly AchievementData ACHIEVEMENT_STARS_EARNED_450 = new AchievementData("Supernova", 450);
    public static readonly AchievementData ACHIEVEMENT_STARS_EARNED_630 = new AchievementData("Big Bang!", 630);

    public static readonly AchievementData ACHIEVEMENT_POWER_UPS_USED_5 = new AchievementData("Novice Mage", 5);
    public static readonly AchievementData ACHIEVEMENT_POWER_UPS_USED_20 = new AchievementData("Mage's Apprentice", 20);
    public static readonly AchievementData ACHIEVEMENT_POWER_UPS_USED_100 = new AchievementData("Mage", 100);
    public static readonly AchievementData ACHIEVEMENT_POWER_UPS_USED_500 = new AchievementData("Wizard", 500);
    public static readonly AchievementData ACHIEVEMENT_POWER_UPS_USED_1000 = new AchievementData("It's over 1000!", 1000);

    /// <summary>
    /// Single-tier achievements, each fed by one per-kingdom enemy counter rather than by the
    /// incremental helpers.
    /// </summary>
    public static readonly AchievementData ACHIEVEMENT_DEFEAT_MINITAURS = new AchievementData("We are the Mini", 100);
    public static readonly AchievementData ACHIEVEMENT_DEFEAT_PAINGUINS = new AchievementData("Bring the Pain", 100);
    public static readonly AchievementData ACHIEVEMENT_DEFEAT_BABY_DRAGONS = new AchievementData("Dragon Slayer", 100);

    public static readonly AchievementData ACHIEVEMENT_BOUNCE_STREAK_50 = new AchievementData("Agassi", 50);
    public static readonly AchievementData ACHIEVEMENT_BOUNCE_STREAK_100 = new AchievementData("Federer", 100);

    public static readonly string LEADERBOARD_TOTAL_STARS = "Total Stars Earned";
    public static readonly string LEADERBOARD_TOTAL_SCORE = "Total Score Earned";

    /// <summary>
    /// Ordered tier arrays walked by add_incremental_achievements and
    /// update_incremental_achievements.
    /// </summary>
    private static readonly AchievementData[] LEVEL_COMPLETE_ACHIEVEMENTS = new AchievementData[] { ACHIEVEMENT_LEVEL_COMPLETE_15, ACHIEVEMENT_LEVEL_COMPLETE_45, ACHIEVEMENT_LEVEL_COMPLETE_90, ACHIEVEMENT_LEVEL_COMPLETE_150, ACHIEVEMENT_LEVEL_COMPLETE_210 };
    private static readonly AchievementData[] STARS_COLLECTED_ACHIEVEMENTS = new AchievementData[] { ACHIEVEMENT_STARS_EARNED_45, ACHIEVEMENT_STARS_EARNED_135, ACHIEVEMENT_STARS_EARNED_270, ACHIEVEMENT_STARS_EARNED_450, ACHIEVEMENT_STARS_EARNED_630 };
    private static readonly AchievementData[] POWER_UPS_USED_ACHIEVEMENTS = new AchievementData[] { ACHIEVEMENT_POWER_UPS_USED_5, ACHIEVEMENT_POWER_UPS_USED_20, ACHIEVEMENT_POWER_UPS_USED_100, ACHIEVEMENT_POWER_UPS_USED_500, ACHIEVEMENT_POWER_UPS_USED_1000 };
    private static readonly AchievementData[] BOUNCE_STREAK_ACHIEVEMENTS = new AchievementData[] { ACHIEVEMENT_BOUNCE_STREAK_50, ACHIEVEMENT_BOUNCE_STREAK_100 };
    /// <summary>
    /// Leaderboard name to score map; both boards start at zero and are refilled from LevelManager
    /// before each post.
    /// </summary>
    private static Dictionary<string, int> s_leaderboards = new Dictionary<string, int> { { LEADERBOARD_TOTAL_STARS, 0 }, { LEADERBOARD_TOTAL_SCORE, 0 } };

    public static int TotalPowerUpsUsed { get; private set; }
    public static int TotalMinitaursDefeated { get; private set; }
    public static int TotalPainguinsDefeated { get; private set; }
    public static int TotalBabyDragonsDefeated { get; private set; }
    public static int HighestBounceStreak { get; private set; }
    
    public static void on_setup()
    {
        AchievementsManager.initialize();
        LeaderboardsManager.initialize();

        TotalPowerUpsUsed = SaveSystem.get_int(TOTAL_POWER_UPS_USED_SAVE_KEY);
        HighestBounceStreak = SaveSystem.get_int(HIGHEST_BOUNCE_STREAK_SAVE_KEY);
        TotalMinitaursDefeated = SaveSystem.get_int(TOTAL_MINITAURS_DEFEATED_SAVE_KEY);
        TotalPainguinsDefeated = SaveSystem.get_int(TOTAL_PAINGUINS_DEFEATED_SAVE_KEY);
        TotalBabyDragonsDefeated = SaveSystem.get_int(TOTAL_BABY_DRAGONS_DEFEATED_SAVE_KEY);

        // CurrentProgressionIndex serves as the count of levels completed, and ScoreTiersEarned as
        // the star total.
        add_incremental_achievements(LEVEL_COMPLETE_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        add_incremental_achievements(STARS_COLLECTED_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned);
        add_incremental_achievements(POWER_UPS_USED_ACHIEVEMENTS, TotalPowerUpsUsed);
        add_incremental_achievements(BOUNCE_STREAK_ACHIEVEMENTS, HighestBounceStreak);

        AchievementsManager.add_achievement(ACHIEVEMENT_DEFEAT_MINITAURS.Id, ACHIEVEMENT_DEFEAT_MINITAURS.Value, TotalMinitaursDefeated);
        AchievementsManager.add_achievement(ACHIEVEMENT_DEFEAT_PAINGUINS.Id, ACHIEVEMENT_DEFEAT_PAINGUINS.Value, TotalPainguinsDefeated);
        AchievementsManager.add_achievement(ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Id, ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Value, TotalBabyDragonsDefeated);

        s_leaderboards[LEADERBOARD_TOTAL_STARS] = MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned;
        s_leaderboards[LEADERBOARD_TOTAL_SCORE] = MonoBehaviourSingleton<LevelManager>.Instance.TotalScoreEarned;

        LeaderboardsManager.post_score(s_leaderboards, LEADERBOARD_ADAPTERS);

        // Login completion is hooked only on iOS, through Game Center, or on non-Amazon platforms,
        // through Google Play Games; on Amazon no login listener is attached.
        if (Platforms.IsiOS)
        {
            GCGameCenterManager.on_login_complete_event += on_login_complete_listener;
        }
        else if (!Platforms.IsiOS && !Platforms.IsAmazon)
        {
            GCGooglePlayGamesManager.on_login_complete_event += on_login_complete_listener;
        }

        // These four events drive every later progress update; the login hook above only re-pushes
        // values.
        LevelManager.on_level_quiting_event += on_level_quiting_listener;
        PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
        WorldObjectBase.on_world_object_murder_complete_event += on_world_object_damage_or_murder_listener;
        BallManager.on_last_ball_finished_event += on_last_ball_finished_event;
    }

    /// <summary>
    /// Pushes current progress for every achievement, the tier groups through the helper and the
    /// three enemy counters directly; used after login and by the debug method.
    /// </summary>
    private static void update_achievements()
    {
        update_incremental_achievements(LEVEL_COMPLETE_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        update_incremental_achievements(STARS_COLLECTED_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned);
        update_incremental_achievements(POWER_UPS_USED_ACHIEVEMENTS, TotalPowerUpsUsed);
        update_incremental_achievements(BOUNCE_STREAK_ACHIEVEMENTS, HighestBounceStreak);

        AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_MINITAURS.Id, TotalMinitaursDefeated);
        AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_PAINGUINS.Id, TotalPainguinsDefeated);
        AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Id, TotalBabyDragonsDefeated);
    }

    /// <summary>
    /// Registers a tier group in three passes. Tiers with Value &lt;= progress are registered with
    /// the progress, so they count as reached. The first tier above the progress also gets the
    /// progress, to show partial advance. The remaining tiers are registered with no progress.
    /// Example: the power-up tiers 5, 20, 100, 500, 1000 with progress 30 give 5 and 20 in the
    /// first loop, 100 with 30 in the middle step, and 500 and 1000 bare.
    /// </summary>
    private static void add_incremental_achievements(AchievementData[] achievements, float progress)
    {
        int i = 0;
        for (; i < achievements.Length && achievements[i].Value <= progress; ++i)
        {
            AchievementsManager.add_achievement(achievements[i].Id, achievements[i].Value, progress);
        }

        // Skipped when progress meets or passes every tier, since the first loop has then consumed
        // the whole array.
        if (i < achievements.Length)
        {
            AchievementsManager.add_achievement(achievements[i].Id, achievements[i].Value, progress);
            ++i;
        }

        for (; i < achievements.Length; ++i)
        {
            AchievementsManager.add_achievement(achievements[i].Id, achievements[i].Value);
        }
    }

    /// <summary>
    /// Runs the same scan but only updates. Tiers past the next target are left untouched: progress
    /// 30 on the power-up group updates 5, 20 and 100 and skips 500 and 1000. An empty array
    /// updates nothing.
    /// </summary>
    private static void update_incremental_achievements(AchievementData[] achievements, float progress)
    {
        int i = 0;
        for (; i < achievements.Length && achievements[i].Value <= progress; ++i)
        {
            AchievementsManager.update_progress(achievements[i].Id, progress);
        }

        if (i < achievements.Length)
        {
            AchievementsManager.update_progress(achievements[i].Id, progress);
        }
    }

    private static void on_login_complete_listener()
    {
        update_achievements();
    }

    /// <summary>
    /// Only a completed level refreshes the level and star groups and reposts both leaderboards;
    /// every other quit source is ignored.
    /// </summary>
    private static void on_level_quiting_listener(LevelQuitSource source)
    {
        if (source == LevelQuitSource.LevelComplete)
        {
            update_incremental_achievements(LEVEL_COMPLETE_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
            update_incremental_achievements(STARS_COLLECTED_ACHIEVEMENTS, MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned);

            s_leaderboards[LEADERBOARD_TOTAL_STARS] = MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned;
            s_leaderboards[LEADERBOARD_TOTAL_SCORE] = MonoBehaviourSingleton<LevelManager>.Instance.TotalScoreEarned;

            LeaderboardsManager.post_score(s_leaderboards, LEADERBOARD_ADAPTERS);
        }
    }

    /// <summary>
    /// Loot activations are not counted. Every counted activation is saved at once, so the total
    /// survives a restart.
    /// </summary>
    private static void on_power_up_activation_complete_listener(PowerUpBase power_up)
    {
        if (power_up.PowerUpActivationType == PowerUpActivationType.Loot)
        {
            return;
        }

        ++TotalPowerUpsUsed;
        update_incremental_achievements(POWER_UPS_USED_ACHIEVEMENTS, TotalPowerUpsUsed);
        SaveSystem.set_int(TOTAL_POWER_UPS_USED_SAVE_KEY, TotalPowerUpsUsed);
    }

    /// <summary>
    /// Counts a kill only when the victim is a WorldObjectEnemy of type Enemy. The current kingdom
    /// picks the counter: Realm for minitaurs, Tundra for painguins, Sky for baby dragons. Kills in
    /// any other kingdom change nothing.
    /// </summary>
    private static void on_world_object_damage_or_murder_listener(DamageEventData damage_event_data)
    {
        WorldObjectEnemy enemy_object = damage_event_data.Victim as WorldObjectEnemy;

        if (enemy_object != null && enemy_object.WorldObjectType == WorldObjectType.Enemy)
        {
            if (MonoBehaviourSingleton<KingdomManager>.Instance.CurrentKingdomType == KingdomType.Realm)
            {
                ++TotalMinitaursDefeated;
                AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_MINITAURS.Id, TotalMinitaursDefeated);
                SaveSystem.set_int(TOTAL_MINITAURS_DEFEATED_SAVE_KEY, TotalMinitaursDefeated);
            }
            else if (MonoBehaviourSingleton<KingdomManager>.Instance.CurrentKingdomType == KingdomType.Tundra)
            {
                ++TotalPainguinsDefeated;
                AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_PAINGUINS.Id, TotalPainguinsDefeated);
                SaveSystem.set_int(TOTAL_PAINGUINS_DEFEATED_SAVE_KEY, TotalPainguinsDefeated);
            }
            else if (MonoBehaviourSingleton<KingdomManager>.Instance.CurrentKingdomType == KingdomType.Sky)
            {
                ++TotalBabyDragonsDefeated;
                AchievementsManager.update_progress(ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Id, TotalBabyDragonsDefeated);
                SaveSystem.set_int(TOTAL_BABY_DRAGONS_DEFEATED_SAVE_KEY, TotalBabyDragonsDefeated);
            }
        }
    }

    /// <summary>
    /// Only a new record counts. Example: with a stored 40, finishing on 55 paddle bounces saves 55
    /// and updates the group, which reaches the 50 tier and advances the 100 tier to 55.
    /// </summary>
    private static void on_last_ball_finished_event()
    {
        if (HighestBounceStreak < MonoBehaviourSingleton<BallManager>.Instance.PaddleBounces)
        {
            HighestBounceStreak = MonoBehaviourSingleton<BallManager>.Instance.PaddleBounces;
            update_incremental_achievements(BOUNCE_STREAK_ACHIEVEMENTS, HighestBounceStreak);
            SaveSystem.set_int(HIGHEST_BOUNCE_STREAK_SAVE_KEY, HighestBounceStreak);
        }
    }

    /// <summary>
    /// Adds amount to the counter whose achievement id matches. Power-ups match only on the first
    /// tier's id. These changes are not written through SaveSystem, so on_setup reloads the saved
    /// values. An unmatched id changes no counter but still triggers a full update_achievements
    /// push.
    /// </summary>
    public static void debug_increment_achievement_value(string achievement_id, int amount)
    {
        if (ACHIEVEMENT_POWER_UPS_USED_5.Id == achievement_id)
        {
            TotalPowerUpsUsed += amount;
        }
        if (ACHIEVEMENT_DEFEAT_MINITAURS.Id == achievement_id)
        {
            TotalMinitaursDefeated += amount;
        }
        if (ACHIEVEMENT_DEFEAT_PAINGUINS.Id == achievement_id)
        {
            TotalPainguinsDefeated += amount;
        }
        if (ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Id == achievement_id)
        {
            TotalBabyDragonsDefeated += amount;
        }

        update_achievements();
    }
}
