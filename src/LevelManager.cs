/*
 * Keeps the ordered list of level definitions and the saved progression index, which is the
 * position of the next level to beat. setup orders and numbers the definitions, prep_level builds
 * the pending level or its LevelLock, load_pending_level promotes the pending level to current
 * through a coroutine, and quit_level tears the current level down. Listeners registered in Awake
 * advance progression when objectives complete or a lock opens, and they post scores to
 * leaderboards. Static events announce bootstrap, setup, progression and quitting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class LevelManager : MonoBehaviourSingleton<LevelManager>
{
    static public event Action on_level_bootstrap_event;
    static public event Action<int, int> on_level_progression_event;

    static public event Action on_level_setup_start_event;
    static public event Action on_level_setup_complete_event;

    static public event Action<LevelQuitSource> on_level_quiting_event;
    static public event Action<LevelQuitSource> on_level_quit_event;

    /// <summary>
    /// Inspector entry that makes a level type available only from a given progression index
    /// onward.
    /// </summary>
    [Serializable]
    private class LevelTypeRequirement
    {
        [SerializeField]
        private LevelType m_level_type = LevelType.Invalid;

        [SerializeField]
        private int m_required_progression_index;

        public LevelType LevelType { get { return m_level_type; } }

        public int RequiredProgressionIndex { get { return m_required_progression_index; } }
    }

    /// <summary>
    /// Save key for the progression index. Every level before that index counts as completed in the
    /// score totals and the leaderboard posts.
    /// </summary>
    public const string CURRENT_PROGRESSION_INDEX_SAVE_KEY = "LevelManager::MaxLevelCompleted";
    /// <summary>
    /// A line holding this word in LEVEL_ORDER skips that position without changing any weight.
    /// </summary>
    public const string NULL_KEY_WORD = "NULL";

    [SerializeField]
    private Transform m_temp_object_container;
    [SerializeField]
    private EdgeCollider2D m_edge_left;
    [SerializeField]
    private EdgeCollider2D m_edge_right;
    [SerializeField]
    private EdgeCollider2D m_edge_top;
    [SerializeField]
    private BoxCollider2D m_fail_zone;
    [SerializeField]
    private GameObject m_faded_background_upper;
    [SerializeField]
    private GameObject m_faded_background_lower;
    [SerializeField]
    private List<LevelTypeRequirement> m_level_type_requirements;
    [SerializeField]
    private List<LevelDefinition> m_level_definitions;

    private LevelCelebration m_level_celebration;
    /// <summary>
    /// Created once and reused for every level bootstrapped in the editor.
    /// </summary>
    private LevelDefinition m_level_definition_bootstrap;

    private ScoreTier m_debug_level_unlock_score = ScoreTier.One;

    public LevelDefinition CurrentLevelDefinition { get; private set; }
    public LevelBase CurrentLevel { get; private set; }

    /// <summary>
    /// Set by prep_level. The pending level does not play until load_pending_level runs.
    /// </summary>
    public LevelDefinition PendingLevelDefinition { get; private set; }
    public LevelBase PendingLevel { get; private set; }

    public LevelDefinition PreviousLevelDefinition { get; private set; }

    public LevelLock LevelLock { get; private set; }

    public int CurrentProgressionIndex
    {
        get { return SaveSystem.get_int(CURRENT_PROGRESSION_INDEX_SAVE_KEY); }
        private set { SaveSystem.set_int(CURRENT_PROGRESSION_INDEX_SAVE_KEY, value); }
    }

    /// <summary>
    /// Sums the scores of levels 0 through CurrentProgressionIndex - 1, so an index of 3 adds
    /// levels 0, 1 and 2.
    /// </summary>
    public int TotalScoreEarned
    {
        get
        {
            int score = 0;

            for (int i = 0; i < CurrentProgressionIndex; i++)
            {
                score += m_level_definitions[i].Score;
            }

            return score;
        }
    }

    /// <summary>
    /// Adds up the numeric values of the earned ScoreTier enums.
    /// </summary>
    public int ScoreTiersEarned
    {
        get
        {
            int score = 0;

            for (int i = 0; i < CurrentProgressionIndex; i++)
            {
                score += (int)m_level_definitions[i].ScoreTier;
            }

            return score;
        }
    }

    /// <summary>
    /// False when the player is replaying an earlier level.
    /// </summary>
    public bool IsPlayingCurrentLevel { get { return CurrentLevelDefinition != null && CurrentLevelDefinition.Index == CurrentProgressionIndex; } }

    public LevelCelebration LevelCelebration { get { if (m_level_celebration == null) { m_level_celebration = GetComponentInChildren<LevelCelebration>(); } return m_level_celebration; } }

    public List<LevelDefinition> LevelDefinitions { get { return m_level_definitions; } }

    public EdgeCollider2D EdgeLeft { get { return m_edge_left; } }
    public EdgeCollider2D EdgeRight { get { return m_edge_right; } }
    public EdgeCollider2D EdgeTop { get { return m_edge_top; } }

    public BoxCollider2D FailZone { get { return m_fail_zone; } }

    public bool IsFadedBackgroundVisible { get { return m_faded_background_lower.gameObject.activeSelf || m_faded_background_upper.gameObject.activeSelf; } }

    public string[] get_level_definition_names()
    {
        string[] names = new string[m_level_definitions.Count];

        for (int i = 0; i < m_level_definitions.Count; ++i)
        {
            names[i] = m_level_definitions[i].DisplayName;
        }

        return names;
    }

    public void toggle_faded_background_upper(bool active)
    {
        m_faded_background_upper.SetActive(active);
    }

    public void toggle_faded_background_lower(bool active)
    {
        m_faded_background_lower.SetActive(active);
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG")]
    public void debug_set_level_unlock_score(ScoreTier score)
    {
        m_debug_level_unlock_score = score;
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG")]
    public void debug_set_current_progression_index(int index)
    {
        // Clamps the target into the list and walks progression forward or back one level at a
        // time. It then posts scores and reports the new index with the signed change, so moving
        // from 2 to 5 reports (5, 3).
        index = Mathf.Clamp(index, 0, m_level_definitions.Count - 1);

        int difference = index - CurrentProgressionIndex;

        if (difference == 0)
        {
            return;
        }
        else if (index > CurrentProgressionIndex)
        {
            debug_increment_current_progression_index(index);
        }
        else if (index < CurrentProgressionIndex)
        {
            debug_decrement_current_progression_index(index);
        }

        post_leaderboard_scores();

        if (on_level_progression_event != null)
        {
            on_level_progression_event(CurrentProgressionIndex, difference);
        }
    }

    public bool is_level_type_available(LevelType level_type, int index)
    {
        // A type with no requirement entry is always available. Otherwise the index must reach the
        // required value of the first matching entry.
        LevelTypeRequirement requirement = m_level_type_requirements.Find(x => x.LevelType == level_type);

        if (requirement == null)
        {
            return true;
        }

        return requirement.RequiredProgressionIndex <= index;
    }

    public void setup()
    {
        update_sort_weights();

        SortingHelper.sort(m_level_definitions, SortType.Weight);

        // After sorting by weight, each definition gets its list position as its index and a
        // display number that counts only non-unlock levels. Unlock levels get -1. An order of
        // level, level, unlock, level is numbered 1, 2, -1, 3.
        int level_index = 1;

        for (int i = 0; i < m_level_definitions.Count; i++)
        {
            m_level_definitions[i].setup(i, m_level_definitions[i].LevelType == LevelType.UnlockLevel ? -1 : level_index);

            if (m_level_definitions[i].LevelType != LevelType.UnlockLevel)
            {
                level_index++;
            }
        }

        // When the player stands at an unlock level, preparing it now creates its LevelLock, so
        // the countdown and polling start.
        if (CurrentProgressionIndex < m_level_definitions.Count && m_level_definitions[CurrentProgressionIndex].LevelType == LevelType.UnlockLevel)
        {
            prep_level(m_level_definitions[CurrentProgressionIndex]);
        }
    }

    public void quit_level(LevelQuitSource source)
    {
        // Does nothing without a current level. on_level_quiting_event fires before the level is
        // destroyed, so listeners can still see it. on_level_quit_event fires after all state is
        // cleared.
        if (CurrentLevel == null)
        {
            return;
        }

        if (on_level_quiting_event != null)
        {
            on_level_quiting_event(source);
        }

        GameHelper.destroy_object(CurrentLevel);

        PreviousLevelDefinition = CurrentLevelDefinition;
        CurrentLevel = null;
        CurrentLevelDefinition = null;

        MonoBehaviourSingleton<SoundManager>.Instance.stop_music(true);

        toggle_faded_background_upper(false);
        toggle_faded_background_lower(false);

        GC.Collect();

        if (on_level_quit_event != null)
        {
            on_level_quit_event(source);
        }
    }

    public void prep_level(LevelDefinition level_definition)
    {
        // Preparing the same definition twice keeps the objects already built.
        if (PendingLevelDefinition == level_definition)
        {
            return;
        }

        PendingLevelDefinition = level_definition;

        if (PendingLevelDefinition == null)
        {
            return;
        }

        // Any earlier pending level or lock is destroyed before the new one is built.
        GameHelper.destroy_object(PendingLevel);
        PendingLevel = null;

        GameHelper.destroy_object(LevelLock);
        LevelLock = null;

        if (level_definition.LevelType == LevelType.UnlockLevel)
        {
            // Unlock levels get a LevelLock instead of a playable LevelBase.
            LevelLock = MonoBehaviourSingleton<ResourceManager>.Instance.create<LevelLock>(PendingLevelDefinition.ResourceID, m_temp_object_container);

            if (LevelLock != null)
            {
                LevelLock.setup(PendingLevelDefinition);
            }
        }
        else
        {
            PendingLevel = MonoBehaviourSingleton<ResourceManager>.Instance.create<LevelBase>(PendingLevelDefinition.ResourceID, m_temp_object_container);

            PendingLevelDefinition.update_score_from_leaderboard();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public void editor_prep_level(LevelBase level)
    {
        // Wraps a level already in the scene with a shared bootstrap definition, whose index is
        // the list count and whose display number is -1. It then reparents the level and raises
        // on_level_bootstrap_event.
        if (m_level_definition_bootstrap == null)
        {
            m_level_definition_bootstrap = new LevelDefinition();
            m_level_definition_bootstrap.setup(m_level_definitions.Count, -1);
        }

        PendingLevelDefinition = m_level_definition_bootstrap;

        PendingLevel = level;
        PendingLevel.transform.parent = m_temp_object_container;

        if (on_level_bootstrap_event != null)
        {
            on_level_bootstrap_event();
        }
    }

    public void load_pending_level()
    {
        // Both a level and a definition are needed before the coroutine can start.
        if (PendingLevel == null || PendingLevelDefinition == null)
        {
            return;
        }

        StartCoroutine(set_current_level_coroutine());
    }

    private void post_leaderboard_scores()
    {
        // Posting needs a network connection, a logged-in Facebook user and a loaded leaderboard.
        if (!NetworkStateManager.isConnected || !GCFacebookManager.Instance.IsLoggedIn || !MonoBehaviourSingleton<SocialManager>.Instance.IsLeaderboardLoaded)
        {
            return;
        }

        int level_progression_index = CurrentProgressionIndex;
        // One score per completed level, keyed by UniqueID, sent through the adapter named below.
        Dictionary<string, int> scores = new Dictionary<string, int>(level_progression_index);

        for (int i = 0; i < level_progression_index; ++i)
        {
            scores[m_level_definitions[i].UniqueID] = m_level_definitions[i].Score;
        }

        LeaderboardsManager.post_score(scores, new List<string>() { "GCLeaderboardsAdapter" });
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    private void debug_increment_current_progression_index(int index)
    {
        // Prepares each level passed over and writes a score for it. Regular levels get the debug
        // tier and the score their ScoreDefinition requires for that tier.
        while (CurrentProgressionIndex < index)
        {
            prep_level(m_level_definitions[CurrentProgressionIndex]);

            if (LevelLock != null)
            {
                PendingLevelDefinition.Score =  PendingLevel != null ? 3 : 0;
            }
            else
            {
                PendingLevelDefinition.ScoreTier = m_debug_level_unlock_score;
                PendingLevelDefinition.Score = PendingLevel != null ? PendingLevel.ScoreDefinition.get_required_score(PendingLevelDefinition.ScoreTier) : 0;
            }
            
            CurrentProgressionIndex++;
        }
    }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    private void debug_decrement_current_progression_index(int index)
    {
        while (CurrentProgressionIndex > index)
        {
            // The pre-decrement prepares the level at the new index. Regular levels have their
            // tier and score cleared, while lock levels are left as they are.
            prep_level(m_level_definitions[--CurrentProgressionIndex]);

            if (LevelLock != null)
            {
                continue;
            }

            PendingLevelDefinition.ScoreTier = ScoreTier.Invalid;
            PendingLevelDefinition.Score = 0;
        }
    }

    private IEnumerator set_current_level_coroutine()
    {
        // Raises the start event and waits 0.1 s, then moves pending into current and clears
        // pending. World objects are loaded before CurrentLevel.setup, and one life is spent.
        // Gameplay music starts only after waiting for the time that stop_music returns.
        if (on_level_setup_start_event != null)
        {
            on_level_setup_start_event();
        }

        yield return new WaitForSeconds(0.1f);

        CurrentLevelDefinition = PendingLevelDefinition;
        CurrentLevel = PendingLevel;

        PendingLevelDefinition = null;
        PendingLevel = null;

        MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(CurrentLevel);
        CurrentLevel.setup();

        MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup);

        MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();

        yield return new WaitForSeconds(MonoBehaviourSingleton<SoundManager>.Instance.stop_music(true));

        MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicGameplay, true);
        
        GC.Collect();

        if (on_level_setup_complete_event != null)
        {
            on_level_setup_complete_event();
        }
    }

    private void update_sort_weights()
    {
        // LEVEL_ORDER holds one UniqueID per line, with one line per definition. The first pass
        // checks every line and gives up on a wrong line count or an unknown id before any weight
        // changes, so the order is applied in full or not at all.
        if (string.IsNullOrEmpty(ABVariables.LEVEL_ORDER.Value))
        {
            return;
        }

        string[] level_order = ABVariables.LEVEL_ORDER.Value.Split('\n');

        if (level_order.Length != m_level_definitions.Count)
        {
            return;
        }

        for (int i = 0; i < level_order.Length; ++i)
        {
            if (level_order[i] == NULL_KEY_WORD)
            {
                continue;
            }

            LevelDefinition level = m_level_definitions.Find(level1 => level1.UniqueID == level_order[i]);

            if (level == null)
            {
                return;
            }
        }

        // The second pass sets each weight to its line position. With "a\nNULL\nb" and three
        // definitions, a gets 0 and b gets 2.
        for (int i = 0; i < level_order.Length; ++i)
        {
            if (level_order[i] == NULL_KEY_WORD)
            {
                continue;
            }

            LevelDefinition level = m_level_definitions.Find(level1 => level1.UniqueID == level_order[i]);

            level.SortWeight = i;
        }
    }

    private void on_all_objectives_complete_listener(ObjectiveBase final_objective)
    {
        // Adds back one life, the counterpart of the one spent in set_current_level_coroutine.
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelComplete);

        // If the player replayed a level, do not increment.
        if (CurrentLevelDefinition.Index != CurrentProgressionIndex)
        {
            return;
        }

        CurrentProgressionIndex++;

        if (on_level_progression_event != null)
        {
            on_level_progression_event(CurrentProgressionIndex, 1);
        }
    }

    private void on_level_lock_unlocked_listener(LevelLock level_lock)
    {
        // Only the lock at the progression frontier advances progression.
        if (PendingLevelDefinition.Index != CurrentProgressionIndex)
        {
            return;
        }

        GameHelper.destroy_object(LevelLock);

        post_leaderboard_scores();

        CurrentProgressionIndex++;

        if (on_level_progression_event != null)
        {
            on_level_progression_event(CurrentProgressionIndex, 1);
        }
    }

    private void on_level_celebration_complete_listener()
    {
        // The level's score is recorded and posted only once the celebration has ended.
        CurrentLevelDefinition.score_level();
        post_leaderboard_scores();
    }

    private void on_leaderboard_parse_complete_listener()
    {
        // When the leaderboard shows no completed levels for this user but local progress exists,
        // the local scores are posted.
        if (LeaderboardsManager.get_user_num_levels_completed(GCFacebookManager.Instance.CurrentUser.Id) == 0 && CurrentProgressionIndex > 0)
        {
            post_leaderboard_scores();
        }
    }

    void Awake()
    {
        // Registers the instance and subscribes to the static events of other classes, so those
        // classes reach this manager without holding a reference to it.
        MonoBehaviourSingleton<LevelManager>.Instance = this;

        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        LevelCelebration.on_level_celebration_complete_event += on_level_celebration_complete_listener;
        LevelLock.on_level_lock_unlocked_event += on_level_lock_unlocked_listener;
        SocialManager.on_leaderboard_parse_complete_event += on_leaderboard_parse_complete_listener;
    }
}
