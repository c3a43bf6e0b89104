using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CyveTor;
using CoreTech;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    /// <summary>
    /// Get the seconds to wait between global interstitials
    /// </summary>
    public static float GlobalInterstitialCooldownSeconds { get { return ABVariables.INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS.Value; } }

    /// <summary>
    /// Get the seconds to wait between external (Tapjoy, Mopub) interstitials 
    /// </summary>
    public static float ExternalInterstitialCooldownSeconds { get { return ABVariables.INTERSTITIAL_EXTERNAL_COOLDOWN_SECONDS.Value; } }

    /// <summary>
    /// Is the last global interstitial request on cooldown?
    /// </summary>
    public static bool IsGlobalInterstitialOnCooldown { get { return SecondsSinceLastGlobalInterstitial < GlobalInterstitialCooldownSeconds; } }
    /// <summary>
    /// Is the last external interstitial request on cooldown?
    /// </summary>
    public static bool IsExternalInterstitialOnCooldown { get { return SecondsSinceLastExternalInterstitial < ExternalInterstitialCooldownSeconds; } }

    /// <summary>
    /// Get the seconds since last global interstitial
    /// </summary>
    public static float SecondsSinceLastGlobalInterstitial { get { return (float)(s_last_global_interstitial_date - DateTime.UtcNow).Duration().TotalSeconds; } }
    /// <summary>
    /// Get the seconds since last external interstitial
    /// </summary>
    public static float SecondsSinceLastExternalInterstitial { get { return (float)(s_last_external_interstitial_date - DateTime.UtcNow).Duration().TotalSeconds; } }

    /// <summary>
    /// Get global frequency cap time remaining
    /// </summary>
    public TimeSpan GlobalFrequencyCapTimeRemaining { get { return TimerManager.get_time_remaining(GLOBAL_FREQUENCY_CAP_TIMER_ID); } }

    /// <summary>
    /// Get external frequency cap time remaining
    /// </summary>
    public TimeSpan ExternalFrequencyCapTimeRemaining { get { return TimerManager.get_time_remaining(EXTERNAL_FREQUENCY_CAP_TIMER_ID); } }

    /// <summary>
    /// Is the global interstitial capped out?
    /// </summary>
    public bool IsGlobalInterstitialCappedOut { get { return m_global_frequency_cap >= 0 && GlobalFrequencyCapTimeRemaining.TotalSeconds > 0 && GlobalFrequencyCapInterstitialsShownCount >= m_global_frequency_cap; } }

    /// <summary>
    /// Is the external interstitial capped out?
    /// </summary>
    public bool IsExternalInterstitialCappedOut { get { return m_external_frequency_cap >= 0 && ExternalFrequencyCapTimeRemaining.TotalSeconds > 0 && ExternalFrequencyCapInterstitialsShownCount >= m_external_frequency_cap; } }

    /// <summary>
    /// Get the global frequency cap count
    /// </summary>
    public int GlobalFrequencyCapInterstitialsShownCount { get; private set; }

    /// <summary>
    /// Get the external frequency cap count
    /// </summary>
    public int ExternalFrequencyCapInterstitialsShownCount { get; private set; }

    /// <summary>
    /// Get the number of levels complete since last completion interstitial
    /// </summary>
    public int LevelsCompleted
    {
        // Read and written through SaveSystem on every access, while the cap counts persist only
        // through save().
        get { return SaveSystem.get_int(LEVELS_COMPLETED_SAVE_KEY, 0); }
        private set { SaveSystem.set_int(LEVELS_COMPLETED_SAVE_KEY, value); }
    }

    /// <summary>
    /// Get the number of levels attempted since last attempt interstitial
    /// </summary>
    public int LevelsAttempted
    {
        get { return SaveSystem.get_int(LEVELS_ATTEMPTED_SAVE_KEY, 0); }
        private set { SaveSystem.set_int(LEVELS_ATTEMPTED_SAVE_KEY, value); }
    }

    /// <summary>
    /// Get the remaining time for the idle interstitial
    /// </summary>
    public float IdleInterstitialTimeRemainingSeconds { get { return Mathf.Max(ABVariables.INTERSTITIAL_IDLE_TIMER.Value - m_idle_counter, 0f); } }

    /// <summary>
    /// Is the external interstitial system unlocked
    /// </summary>
    public bool IsExternalInterstitialUnlocked { get { return MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value; } }

    /// <summary>
    /// Is an interstitial possible?
    /// </summary>
    public bool IsInterstitialPossible
    {
        get
        {
            if (MonoBehaviourSingleton<GameplayAutomation>.Instance.Active)
            {
                return false;
            }

            if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
            {
                return false;
            }

            if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
            {
                // The quit popup is exempt so the quit flow started from it can still show an ad;
                // any other open popup blocks.
                if (!MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupQuitGame>())
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Get the last placement name
    /// </summary>
    public string LastPlacementName { get { return m_last_placement_name; } }

    /// <summary>
    /// Get the last status
    /// </summary>
    public string LastStatus { get { return m_last_placement_result; } }

    private const string LAST_GLOBAL_INTERSTITIAL_DATE_SAVE_KEY = "AdManager::LastInterstitialDate";
    private const string LAST_EXTERNAL_INTERSTITIAL_DATE_SAVE_KEY = "AdManager::LastExternalInterstitialDate";
    private const string LEVELS_COMPLETED_SAVE_KEY = "AdManager::LevelsCompleted";
    private const string LEVELS_ATTEMPTED_SAVE_KEY = "AdManager::LevelsAttempted";
    private const string GLOBAL_FREQUENCY_CAP_TIMES_SHOWN_KEY = "AdSystem::global_frequency_cap_times_shown";
    private const string GLOBAL_FREQUENCY_CAP_TIMER_ID = "AdSystem::global_frequency_cap_timer";
    private const string EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN_KEY = "AdSystem::external_frequency_cap_times_shown";
    private const string EXTERNAL_FREQUENCY_CAP_TIMER_ID = "AdSystem::external_frequency_cap_timer";
    private const string PLACEMENT_PREFIX_INTERNAL_ONLY = "_Internal";
    private const string PLACEMENT_PREFIX_EXTERNAL_INTERNAL = "_External_Internal";
    private const string PLACEMENT_ALIAS_DEFAULT = "default";
    private const float IDLE_INTERSTITIAL_UPDATE_INTERVAL = 1.0f;

    /// <summary>
    /// The gaps below use Duration, so a saved date in the future still reads as elapsed time, and
    /// the default date gives a huge gap that never counts as on cooldown. Example: dismissed 40 s
    /// ago with a 60 s cooldown gives 40 &lt; 60, so still on cooldown.
    /// </summary>
    private static DateTime s_last_global_interstitial_date = new DateTime();
    private static DateTime s_last_external_interstitial_date = new DateTime();

    private TimeSpan m_global_frequency_cap_timespan;
    /// <summary>
    /// A negative cap turns capping off. Capped out needs an open window and the shown count at or
    /// over the cap: with cap 3 and 3 shown while the window runs, global requests stop and
    /// external ones fall back to internal until it ends.
    /// </summary>
    private int m_global_frequency_cap = -1;
    private TimeSpan m_external_frequency_cap_timespan;
    private int m_external_frequency_cap = -1;
    /// <summary>
    /// The remaining idle time clamps at zero: idle timer 90 with counter 95 gives 0.
    /// </summary>
    private float m_idle_counter = 0f;
    private Action m_on_quit_cancelled;
    private string m_last_placement_name = "None";
    private string m_last_placement_result = "None";
    private ScreenBase m_last_dismissed_screen;
    private HashSet<string> m_pending_placement_aliases = new HashSet<string>();
    /// <summary>
    /// Flags are read on each call, so test values apply without rebuilding the table; Debug is
    /// always active.
    /// </summary>
    private Dictionary<InterstitialPlacement, System.Func<bool>> m_external_interstitial_active_table = 
        new Dictionary<InterstitialPlacement, System.Func<bool>>
        {
            { InterstitialPlacement.Debug, () => true },
            { InterstitialPlacement.GameStart, () => ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_GAME_START.Value },
            { InterstitialPlacement.Idle, () => ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_IDLE.Value },
            { InterstitialPlacement.QuitGame, () => ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_ON_QUIT_GAME.Value },
            { InterstitialPlacement.LevelAttempt, () => ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_ATTEMPT.Value },
            { InterstitialPlacement.LevelComplete, () => ABVariables.INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_COMPLETE.Value }
        };
    private Dictionary<InterstitialPlacement, System.Func<string>> m_interstitial_placement_alias_table = 
        new Dictionary<InterstitialPlacement, System.Func<string>>();

    /// <summary>
    /// Debug. Skip the global interstitial cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_global_interstitial_cooldown() { s_last_global_interstitial_date = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds((int)GlobalInterstitialCooldownSeconds)); }

    /// <summary>
    /// Debug. Skip the external interstitial cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_external_interstitial_cooldown() { s_last_external_interstitial_date = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds((int)ExternalInterstitialCooldownSeconds)); }

    /// <summary>
    /// Debug. Skip the global frequency cap cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_global_frequency_cap_cooldown() { TimerManager.cancel_timer(GLOBAL_FREQUENCY_CAP_TIMER_ID); }

    /// <summary>
    /// Debug. Skip the external frequency cap cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_external_frequency_cap_cooldown() { TimerManager.cancel_timer(EXTERNAL_FREQUENCY_CAP_TIMER_ID); }

    /// <summary>
    /// Debug. Skip the levels attempted cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_levels_attempted_cooldown() { LevelsAttempted = ABVariables.INTERSTITIAL_LEVEL_COOLDOWN.Value; }

    /// <summary>
    /// Debug. Skip the levels completed cooldown
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_levels_completed_cooldown() { LevelsCompleted = ABVariables.INTERSTITIAL_LEVEL_COOLDOWN.Value; }

    /// <summary>
    /// Debug. Force show an interstitial
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public void debug_force_show_interstitial() { AdSystem.show_interstitial(PLACEMENT_ALIAS_DEFAULT, null); }

    /// <summary>
    /// Set up the Ad Manager system
    /// </summary>
    public void setup()
    {
        // Register AdSystem callback delegates
        AdSystem.OnInterstitialLoadedEvent += on_interstitial_loaded_listener;
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
        AdSystem.OnInterstitialFailedEvent += on_interstitial_failed_event_listener;
        AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
        AdSystem.OnInterstitialQuitCancelledEvent += on_interstitial_quit_cancelled_listener;

        // Set the quit interstitial fallback - has the lowest priority
        AdSystem.quit_interstitial_placement = ABVariables.INTERSTITIAL_QUIT_GAME_MOPUB_ID.Value;

        // Setup the alias table after determining testing methodology
        setup_interstitial_placement_alias_table();

        // Setup the internal interstitials
        setup_internal_interstitials();

        // Cache all alias placements
        if (ABVariables.INTERSTITIAL_CACHING_ENABLED.Value)
        {
            // These preloads resolve aliases before the caps are read further down, so on the
            // first setup the cap fields still hold -1 and nothing counts as externally capped out
            // here.
            AdSystem.cache_interstitial(get_placement_alias(InterstitialPlacement.GameStart));
            AdSystem.cache_interstitial(get_placement_alias(InterstitialPlacement.Idle));
            AdSystem.cache_interstitial(get_placement_alias(InterstitialPlacement.LevelAttempt));
            AdSystem.cache_interstitial(get_placement_alias(InterstitialPlacement.LevelComplete));
        }

        // Register callback delegates
        InputManager.OnTouchResultEvent += on_input_listener;

        // Register callback delegates
        LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
        LevelManager.on_level_quit_event += on_level_quit_event;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        ScreenMap.on_load_map_complete_event += on_load_map_complete_listener;
        Main.on_world_unpause_event += on_world_unpause_listener;

        // Setup cooldowns
        m_global_frequency_cap = ABVariables.INTERSTITIAL_GLOBAL_FREQUENCY_CAP_LIMIT.Value;
        m_global_frequency_cap_timespan = TimeSpan.FromMinutes(ABVariables.INTERSTITIAL_GLOBAL_FREQUENCY_CAP_TIME.Value);
        m_external_frequency_cap = ABVariables.INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_LIMIT.Value;
        m_external_frequency_cap_timespan = TimeSpan.FromMinutes(ABVariables.INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_TIME.Value);

        // Start the coroutine
        StartCoroutine(idle_interstitial_coroutine());
    }

    /// <summary>
    /// Load required information
    /// </summary>
    public void load()
    {
        s_last_global_interstitial_date = SaveSystem.get_date(LAST_GLOBAL_INTERSTITIAL_DATE_SAVE_KEY, default(DateTime));
        s_last_external_interstitial_date = SaveSystem.get_date(LAST_EXTERNAL_INTERSTITIAL_DATE_SAVE_KEY, default(DateTime));
        GlobalFrequencyCapInterstitialsShownCount = SaveSystem.get_int(GLOBAL_FREQUENCY_CAP_TIMES_SHOWN_KEY, 0);
        ExternalFrequencyCapInterstitialsShownCount = SaveSystem.get_int(EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN_KEY, 0);
    }
    
    /// <summary>
    /// Save required information
    /// </summary>
    public void save()
    {
        SaveSystem.set_date(LAST_GLOBAL_INTERSTITIAL_DATE_SAVE_KEY, s_last_global_interstitial_date);
        SaveSystem.set_date(LAST_EXTERNAL_INTERSTITIAL_DATE_SAVE_KEY, s_last_external_interstitial_date);
        SaveSystem.set_int(GLOBAL_FREQUENCY_CAP_TIMES_SHOWN_KEY, GlobalFrequencyCapInterstitialsShownCount);
        SaveSystem.set_int(EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN_KEY, ExternalFrequencyCapInterstitialsShownCount);
    }

    /// <summary>
    /// Requests a quit interstitial and upon completion calls quit
    /// if no interstitial exists calls quit
    /// </summary>
    public void show_interstitial_and_quit(Action on_quit_cancelled = null)
    {
        // Set the quitting bool, this will disallow any future interstitials
        Main.IsQuitting = true;
        m_on_quit_cancelled = on_quit_cancelled;

        // If no interstitial is possible, quit immediately
        if (!IsInterstitialPossible || MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
        {
            // The quitting flag is already set on every path here; paid players and blocked states
            // quit with no ad. Only the quit-cancelled listener clears the flag again.
            quit();
            return;
        }

        // If the interstitial is inactive due to A/B test, direct pass
        Func<bool> interstitial_active_check;
        // Without a QuitGame entry the test check is skipped and the ad is attempted.
        if (m_external_interstitial_active_table.TryGetValue(InterstitialPlacement.QuitGame, out interstitial_active_check))
        {
            if (!interstitial_active_check())
            {
                quit();
                return;
            }
        }

        // Save the last placement info
        m_last_placement_name = InterstitialPlacement.QuitGame.ToString();
        m_last_placement_result = "Requested";

        // Show the interstitial
        AdSystem.quit_game();
    }

    /// <summary>
    /// Request an interstitial of certain type
    /// </summary>
    public void request_interstitial(InterstitialPlacement placement)
    {
        // Early out - Is interstitial possible?
        if (!IsInterstitialPossible)
        {
            return;
        }

        // Early out - Check if on cooldown
        if (IsGlobalInterstitialOnCooldown)
        {
            return;
        }

        // Early out - Check if capped out
        if (IsGlobalInterstitialCappedOut)
        {
            return;
        }

        // Get alias from test table
        Func<string> placement_fetcher;
        // QuitGame has no entry here, so requesting it does nothing; quitting goes through
        // show_interstitial_and_quit. The alias is resolved at request time, so purchase, unlock
        // and cooldown state are current.
        if (m_interstitial_placement_alias_table.TryGetValue(placement, out placement_fetcher))
        {
            // Get placement alias
            string placement_alias = placement_fetcher();

            // Reset the idle timer
            m_idle_counter = 0f;

            // Save the last placement
            m_last_placement_name = placement.ToString();
            m_last_placement_result = "Requested";

            // Save the pending request
            m_pending_placement_aliases.Add(placement_alias);

            // Cache the interstitial
            AdSystem.cache_interstitial(placement_alias);
        }
    }

    private void cancel_last_interstitial_request()
    {
        // Mark as no longer pending
        m_pending_placement_aliases.Clear();
    }

    private void setup_interstitial_placement_alias_table()
    {
        // Debug always maps to the default alias; the others resolve through get_placement_alias
        // each time they are called.
        m_interstitial_placement_alias_table = new Dictionary<InterstitialPlacement, System.Func<string>>
        {
            { InterstitialPlacement.Debug, () => PLACEMENT_ALIAS_DEFAULT },
            { InterstitialPlacement.GameStart, () => get_placement_alias(InterstitialPlacement.GameStart) },
            { InterstitialPlacement.Idle, () => get_placement_alias(InterstitialPlacement.Idle) },
            { InterstitialPlacement.LevelAttempt, () => get_placement_alias(InterstitialPlacement.LevelAttempt) },
            { InterstitialPlacement.LevelComplete, () => get_placement_alias(InterstitialPlacement.LevelComplete) }
        };
    }

    /// <summary>
    /// Waterfalls are registered under the placement names; LevelAttempt and QuitGame get none
    /// here.
    /// </summary>
    private void setup_internal_interstitials()
    {
        // Give the internal interstitial waterfalls to the adapter
        InternalInterstitialAdapter.add_placement(InterstitialPlacement.GameStart.ToString(), ABVariables.INTERNAL_INTERSTITIAL_WATERFALL_GAME_START.Value);
        InternalInterstitialAdapter.add_placement(InterstitialPlacement.LevelComplete.ToString(), ABVariables.INTERNAL_INTERSTITIAL_WATERFALL_LEVEL_COMPLETE.Value);
        InternalInterstitialAdapter.add_placement(InterstitialPlacement.Idle.ToString(), ABVariables.INTERNAL_INTERSTITIAL_WATERFALL_IDLE.Value);
    }

    /// <summary>
    /// Any failed check falls back to the internal-only alias, so every placement resolves to some
    /// alias. Idle becomes "Idle_External_Internal" only when its test flag is on, the level is
    /// unlocked, nothing is purchased and the external cooldown and cap are clear; otherwise
    /// "Idle_Internal".
    /// </summary>
    private string get_placement_alias(InterstitialPlacement placement)
    {
        Func<bool> interstitial_active_check;
        if (m_external_interstitial_active_table.TryGetValue(placement, out interstitial_active_check))
        { 
            if (!interstitial_active_check())
            {
                return get_internal_placement(placement.ToString());
            }
        }

        // Check unlockage
        if (!IsExternalInterstitialUnlocked)
        {
            return get_internal_placement(placement.ToString());
        }

        // Check for purchase
        if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP || IsExternalInterstitialOnCooldown)
        {
            return get_internal_placement(placement.ToString());
        }

        // Check for cap out
        if (IsExternalInterstitialCappedOut)
        {
            return get_internal_placement(placement.ToString());
        }

        // Is Control group or default
        return get_external_internal_placement(placement.ToString());
    }

    /// <summary>
    /// Get a placement suffixed with internal specifier
    /// </summary>
    private string get_internal_placement(string base_placement)
    {
        // The specifier is appended: "GameStart" gives "GameStart_Internal".
        return base_placement + PLACEMENT_PREFIX_INTERNAL_ONLY;
    }

    /// <summary>
    /// Get a placement suffixed with internal external - internal specifier
    /// </summary>
    private string get_external_internal_placement(string base_placement)
    {
        return base_placement + PLACEMENT_PREFIX_EXTERNAL_INTERNAL;
    }

    private void on_screen_dismiss_listener(ScreenBase screen)
    {
        m_last_dismissed_screen = screen;
    }

    private void on_load_map_complete_listener()
    {
        // Game-start ads only follow a map load reached by dismissing the login screen; any other
        // map load is skipped.
        if (!(m_last_dismissed_screen is ScreenLogin))
        {
            return;
        }

        // Get the other interstitial requirements
        if (IAPHelper.IsSaleActive)
        {
            return;
        }

        if (LivesMaxIAP.IsAvailable && PopupLivesMaxIAP.LevelAttemptsRemaining <= 0)
        {
            return;
        }

        request_interstitial(InterstitialPlacement.GameStart);
    }
    
    /// <summary>
    /// Ticks once per second, so the counter counts idle seconds. Ticks while an ad or provider
    /// view is showing, or on the login screen, are skipped and not counted, and any touch resets
    /// the counter. Example: a 90 s idle timer fires after 90 counted ticks without input.
    /// </summary>
    private IEnumerator idle_interstitial_coroutine()
    {
        while (true)
        {
            // Wait the update interval
            yield return new WaitForSeconds(IDLE_INTERSTITIAL_UPDATE_INTERVAL);

            // Check if conditions apply
            if (AdSystem.is_interstitial_active())
    {
        continue;
    }

            if (TapjoyAdapter.IsViewShowing)
            {
                continue;
            }
            
            if (MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenLogin>())
    {
        continue;
    }

            // Increment idle counter
            ++m_idle_counter;

            // Request an interstitial
            if (IdleInterstitialTimeRemainingSeconds <= 0f)
            {
                // Reset the counter
                m_idle_counter = 0f;

                // Request an interstitial
                request_interstitial(InterstitialPlacement.Idle);
            }
        }
    }

    private void on_interstitial_loaded_listener(string provider, string placement_alias)
    {
        // Only aliases requested through request_interstitial are shown on load; preloads from
        // setup or after a dismissal stay cached and never pop up on their own.
        if (m_pending_placement_aliases.Contains(placement_alias))
        {
            AdSystem.show_interstitial(placement_alias, null);
        }
    }

    private void on_interstitial_displayed_listener(string provider, string placement_alias)
    {
        // Paused with this as owner and unpaused on dismissal; a failure never paused, so the
        // failed listener does not unpause.
        Main.pause_world(this);

        // Save the last placement result
        m_last_placement_result = "Displayed";

        // Mark as no longer pending
        m_pending_placement_aliases.Remove(placement_alias);
    }

    private void on_interstitial_failed_event_listener(string provider, string placement_alias)
    {
        // Save the last placement result
        m_last_placement_result = "Failed";

        // Mark as no longer pending
        m_pending_placement_aliases.Remove(placement_alias);
    }

    private void on_interstitial_dismissed_listener(string provider, string placement_alias)
    {
        Main.unpause_world(this);

        // Save the last placement result
        m_last_placement_result = "Dismissed";

        // Update the active external interstitial timestamp
        if (!provider.Contains("InternalInterstitial"))
        {
            // Only non-internal providers, judged by the provider name, move the external cooldown
            // and cap; internal ads update just the global pair below.
            s_last_external_interstitial_date = DateTime.UtcNow;

            // Check if the timer is still active
            if (m_external_frequency_cap_timespan.TotalSeconds > 0)
            {
                // The first dismissal after the window ends opens a new window and counts as 1;
                // later ones inside it add 1. Example: a 30-minute window with dismissals at 0, 10
                // and 40 minutes gives counts 1, 2, then 1 again. A window of zero or less leaves
                // the count unchanged.
                if (ExternalFrequencyCapTimeRemaining.TotalSeconds > 0)
                {
                    // Increase the count
                    ++ExternalFrequencyCapInterstitialsShownCount;
                }
                else
                {
                    // Start the timespan cycle
                    TimerManager.clear_timer(EXTERNAL_FREQUENCY_CAP_TIMER_ID);
                    TimerManager.add_date_timer(EXTERNAL_FREQUENCY_CAP_TIMER_ID, DateTime.UtcNow.Add(m_external_frequency_cap_timespan), true);
                    ExternalFrequencyCapInterstitialsShownCount = 1;
                }
            }
        }

        // Update the interstitial date
        s_last_global_interstitial_date = DateTime.UtcNow;

        // Check if the timer is still active
        if (m_global_frequency_cap_timespan.TotalSeconds > 0)
        {
            // Same windowing as the external cap, but every dismissal counts here, internal or
            // external.
            if (GlobalFrequencyCapTimeRemaining.TotalSeconds > 0)
            {
                // Increase the count
                ++GlobalFrequencyCapInterstitialsShownCount;
            }
            else
            {
                // Start the timespan cycle
                TimerManager.clear_timer(GLOBAL_FREQUENCY_CAP_TIMER_ID);
                TimerManager.add_date_timer(GLOBAL_FREQUENCY_CAP_TIMER_ID, DateTime.UtcNow.Add(m_global_frequency_cap_timespan), true);
                GlobalFrequencyCapInterstitialsShownCount = 1;
            }
        }

        // Preloads the just-dismissed alias again for its next request.
        if (ABVariables.INTERSTITIAL_CACHING_ENABLED.Value)
        {
            AdSystem.cache_interstitial(placement_alias);
        }
    }

    private void on_interstitial_quit_cancelled_listener()
    {
        Main.IsQuitting = false;

        if (m_on_quit_cancelled != null)
        {
            // Runs at most once per quit attempt; clearing it stops a later cancel from repeating
            // it.
            m_on_quit_cancelled();
            m_on_quit_cancelled = null;
        }
    }

    /// <summary>
    /// Pending aliases are dropped once a level is set up, so an ad that loads late is not shown
    /// over gameplay.
    /// </summary>
    private void on_level_setup_complete_listener()
    {
        // Last interstitial request of any type should be ignored
        cancel_last_interstitial_request();
    }

    private void on_world_unpause_listener()
    {
        BallState ball_state = MonoBehaviourSingleton<BallManager>.Instance.BallState; 
        // Same reason as level setup: a late load must not show once the ball is back in play.
        if (ball_state == BallState.InPlay)
        {
            // Last interstitial request of any type should be ignored
            cancel_last_interstitial_request();
        }
    }

    private void on_product_purchased_listener(ProductBase product)
    {
        if (product is ProductIAP)
        {
            ProductBase.on_purchased_event -= on_product_purchased_listener;
        }
    }
    
    private void on_input_listener(List<TouchResult> touch_result)
    {
        m_idle_counter = 0f;
    }

    /// <summary>
    /// LevelsAttempted counts every quit, retries included, but a retry never triggers the request;
    /// the count stays at or over the threshold and fires on the next quit from any other source.
    /// With a cooldown of 3, three retries reach 3 without a request.
    /// </summary>
    private void on_level_quit_event(LevelQuitSource quit_source)
    {
        ++LevelsAttempted;

        if (quit_source == LevelQuitSource.LevelComplete)
        {
            ++LevelsCompleted;

            if (LevelsCompleted >= ABVariables.INTERSTITIAL_LEVEL_COOLDOWN.Value)
            {
                // Reset the counter
                LevelsCompleted = 0;

                // Request a level complete interstitial
                request_interstitial(InterstitialPlacement.LevelComplete);
            }
        }

        // A single completion can request both LevelComplete and LevelAttempt in the same call;
        // each goes through the checks in request_interstitial on its own.
        if (quit_source != LevelQuitSource.LevelRetry &&
            LevelsAttempted >= ABVariables.INTERSTITIAL_LEVEL_COOLDOWN.Value)
        {
            // Reset the counter
            LevelsAttempted = 0;

            // Request a level attempt interstitial
            request_interstitial(InterstitialPlacement.LevelAttempt);
        }
    }

    private void quit()
    {
        Application.Quit();
    }

    private void Awake()
    {
        // Registers this component as the singleton instance.
        MonoBehaviourSingleton<AdManager>.Instance = this;
    }
}
