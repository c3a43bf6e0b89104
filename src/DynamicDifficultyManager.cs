/*
 * Gives the player a hidden budget of assist points for each level and spends it by swapping in
 * world objects, loot and tunable values that help the player more. The budget grows after each
 * load of the level, by an amount set by a stored player rating, the fail count and A/B variables,
 * and it is capped by MaxAssistPoints. That cap comes from calculate_max_assist_points and from
 * the ball and paddle values. When objects load, spend_assist_points fills a weighted tuning table
 * and picks random entries to improve until the budget runs out. Static event listeners count
 * launches and fails, store a grade when a level is completed, and recompute the rating when the
 * player moves to another level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class DynamicDifficultyManager : MonoBehaviourSingleton<DynamicDifficultyManager>
{
    #region Definitions

    public const Footprint VALID_FOOTPRINT = Footprint.FullClear;
    /// <summary>
    /// Save keys for the per-level counters. They are reset by reset_current_level_values when the
    /// level changes, and are otherwise kept through SaveSystem across reloads of the same level.
    /// </summary>
    public const string CURRENT_LEVEL_ASSIST_POINTS_SAVE_KEY = "DynamicDifficultyManager::CurrentLevelAssistPoints";
    public const string CURRENT_LEVEL_NUM_FAILS_SAVE_KEY = "DynamicDifficultyManager::CurrentLevelNumFails";
    public const string CURRENT_LEVEL_NUM_LAUNCHES_SAVE_KEY = "DynamicDifficultyManager::CurrentLevelNumLaunches";
    /// <summary>
    /// Format string that takes a level index, so each level keeps its own grade under its own key.
    /// </summary>
    public const string LEVEL_GRADE_SAVE_KEY = "DynamicDifficultyManager::LevelGrade{0}";
    public const string PLAYER_RATING_SAVE_KEY = "DynamicDifficultyManager::PlayerRating";
    /// <summary>
    /// Hard cap on picks in one spend_assist_points loop, so the loop still ends if a pick spends
    /// zero points and never removes its entry.
    /// </summary>
    private const int MAX_SPEND_ITERATIONS = 10000;

    /// <summary>
    /// Inspector-set weight for one kind of tuning table entry, read when build_tuning_table builds
    /// the table.
    /// </summary>
    [Serializable]
    public class TuningTableEntryWeight
    {
        #region Fields

        [SerializeField] private int m_weight = 0;
        [SerializeField] private TuningTableEntryType m_table_entry_type = TuningTableEntryType.Invalid;

        #endregion

        #region Properties

        public TuningTableEntryType TuningTableEntryType { get { return m_table_entry_type; } }
        /// <summary>
        /// Ball acceleration ignores the serialized weight and takes its weight from an A/B
        /// variable instead.
        /// </summary>
        public int Weight { get { return TuningTableEntryType == TuningTableEntryType.BallAcceleration ? ABVariables.BALL_SPEED_TIMER_WEIGHT.Value : m_weight; } }

        #endregion
    }

    /// <summary>
    /// Inspector-set price, in assist points, of loot whose dominant resource is the given type.
    /// Awake sorts these from most to fewest points.
    /// </summary>
    [Serializable]
    public class PlayerResourceAssistPoints
    {
        #region Fields

        [SerializeField] private int m_assist_points = 0;
        [SerializeField] private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

        #endregion

        #region Properties

        public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
        public int AssistPoints { get { return m_assist_points; } }

        #endregion
    }

    /// <summary>
    /// Inspector-set price of a world object type at a given vitality. Awake sorts these from most
    /// to fewest points.
    /// </summary>
    [Serializable]
    public class WorldObjectAssistPoints
    {
        #region Fields

        [SerializeField] private int m_assist_points = 0;
        [SerializeField] private WorldObjectType m_world_object_type = WorldObjectType.Invalid;
        [SerializeField] private Vitality m_vitality = Vitality.One;

        #endregion

        #region Properties

        public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
        public Vitality Vitality
        {
            get
            {
                // VariantA and VariantB are resolved through an A/B variable. Its key is the type
                // name, a dot, then the variant name. The number it returns is cast to Vitality.
                // All other values are returned as stored.
                if (m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB)
                {
                    int value = ABVariables.get_object_vitality(m_world_object_type.ToString() + "." + m_vitality.ToString());
                    return (Vitality)value;
                }

                return m_vitality;
            }
        }
        /// <summary>
        /// Gives the raw stored value without the A/B lookup. Writes take effect only in the editor
        /// outside play mode and are ignored at any other time.
        /// </summary>
        public Vitality VitalityVariant
        {
            get { return m_vitality; }
            set
            {
                if (Application.isEditor && !Application.isPlaying)
                {
                    m_vitality = value;
                }
            }
        }
        public int AssistPoints { get { return m_assist_points; } }

        #endregion
    }

    /// <summary>
    /// One weighted row of the spending table. Payload holds the object to improve: a
    /// DynamicDifficultyFloat, a WorldObjectBase or a LootTableEntryData, as matched by
    /// TuningTableEntryType.
    /// </summary>
    private class TuningTableEntry : IWeightedObject
    {
        #region Direct Properties

        public TuningTableEntryType TuningTableEntryType { get; set; }
        public object Payload { get; set; }

        #endregion

        #region Accessor Properties

        public int Weight { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return string.Format("TuningTableEntry: Type={0}, Weight={1}", TuningTableEntryType, Weight);
        }

        #endregion
    }

    #endregion

    #region Static Components

    /// <summary>
    /// Raised with the clamped value each time PlayerRating is written.
    /// </summary>
    public static event Action<float> on_player_rating_changed_event;

    #endregion

    #region Properties

    public bool LogPointSpending { get { return m_log_point_spending; } set { m_log_point_spending = value; } }
    public List<PlayerResourceAssistPoints> PlayerResourcesAssistPoints { get { return m_player_resource_assist_points; } }
    public List<WorldObjectAssistPoints> WorldObjectsAssistPoints { get { return m_world_object_assist_points; } }
    /// <summary>
    /// Each read and write of these counters goes straight through SaveSystem, so the values
    /// outlive the scene and the session.
    /// </summary>
    public int CurrentLevelAssistPoints
    {
        get { return SaveSystem.get_int(CURRENT_LEVEL_ASSIST_POINTS_SAVE_KEY); }
        private set { SaveSystem.set_int(CURRENT_LEVEL_ASSIST_POINTS_SAVE_KEY, value); }
    }
    public int CurrentLevelNumFails
    {
        get { return SaveSystem.get_int(CURRENT_LEVEL_NUM_FAILS_SAVE_KEY); }
        private set { SaveSystem.set_int(CURRENT_LEVEL_NUM_FAILS_SAVE_KEY, value); }
    }
    public int CurrentLevelNumLaunches
    {
        get { return SaveSystem.get_int(CURRENT_LEVEL_NUM_LAUNCHES_SAVE_KEY); }
        private set { SaveSystem.set_int(CURRENT_LEVEL_NUM_LAUNCHES_SAVE_KEY, value); }
    }
    public float PlayerRating
    {
        // A player with no stored rating reads as 1. That gives the smallest budget gain in
        // calculate_current_assist_points.
        get { return SaveSystem.get_float(PLAYER_RATING_SAVE_KEY, 1f); }
        private set
        {
            // The rating is clamped to 0..1 before it is saved. A level grade above 1 or a debug
            // change still stores a value in range.
            float player_rating = Mathf.Clamp01(value);
            SaveSystem.set_float(PLAYER_RATING_SAVE_KEY, player_rating);
            if (on_player_rating_changed_event != null)
            {
                on_player_rating_changed_event(player_rating);
            }
        }
    }
    public float DynamicExponentialBias { get { return m_dynamic_exponential_bias; } }
    public float ValueReserved { get { return m_value_reserved; } }
    /// <summary>
    /// The level's precomputed maximum is added to the ball acceleration and paddle length points,
    /// and the total is scaled by an A/B percent. For example, 40 + 10 + 10 = 60 at 0.5 gives a cap
    /// of 30.
    /// </summary>
    public int MaxAssistPoints
    {
        get
        {
            int max_assist_points = 0;
            if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
            {
                max_assist_points += MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.MaxAssistPoints;
            }
            if (MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime != null)
            {
                max_assist_points += MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime.AssistPoints;
            }
            if (MonoBehaviourSingleton<Paddle>.Instance.ColliderLength != null)
            {
                max_assist_points += MonoBehaviourSingleton<Paddle>.Instance.ColliderLength.AssistPoints;
            }

            return Mathf.RoundToInt(max_assist_points * m_assist_points_max_percent);
        }
    }

    #endregion

    #region Fields

    // Editor
    [SerializeField] private bool m_log_point_spending = false;
    /// <summary>
    /// Starting assist points for each level, indexed by progression index. Indices outside the
    /// list start at 0.
    /// </summary>
    [SerializeField] private List<int> m_base_assist_points = null;
    [SerializeField] private List<TuningTableEntryWeight> m_tuning_table_weights = null;
    [SerializeField] private List<PlayerResourceAssistPoints> m_player_resource_assist_points = null;
    [SerializeField] private List<WorldObjectAssistPoints> m_world_object_assist_points = null;

    // A/B Variables
    private int m_assist_points_min_gain;
    /// <summary>
    /// Values read once from A/B variables in Awake. Later changes to those variables are not seen
    /// here.
    /// </summary>
    private int m_assist_points_max_gain;
    private float m_assist_points_max_percent;
    private float m_max_death_multiplier;
    private float m_dynamic_exponential_bias;
    private float m_value_reserved;
    private float m_weight_decay;
    private float m_weight_decay_exponent;
    private float m_weight_growth;

    // Local
    private List<DynamicWorldObjectTable> m_dynamic_world_object_tables = null;
    /// <summary>
    /// Resource types in the same order as the sorted assist point list. Used as the filter when
    /// loot candidates are fetched.
    /// </summary>
    private List<PlayerResourceType> m_tuning_player_resources_types = null;
    private List<TuningTableEntry> m_tuning_table;
    /// <summary>
    /// The budget left while spending. Filters in fetch_candidate_entries and the loot methods read
    /// it while the game is playing, so they drop options that cost more than what is left.
    /// </summary>
    private int m_remaining_assist_points;

    #endregion

    #region Debug

    /// <summary>
    /// Calls to these methods are compiled out unless DEBUG or UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public void debug_change_player_rating(float delta)
    {
        PlayerRating += delta;
    }

    [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public void debug_change_assist_points(float delta)
    {
        if (!MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel)
        {
            return;
        }

        LevelBase current_level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel;
        if (current_level == null)
        {
            return;
        }

        // The result is clamped to 0..MaxAssistPoints, and the cast then truncates any fraction of
        // delta.
        CurrentLevelAssistPoints = (int)Mathf.Clamp(CurrentLevelAssistPoints + delta, 0, MaxAssistPoints);
    }

    #endregion

    #region Public Interface

    /// <summary>
    /// Returns null when no table has the variant. Otherwise an entry is picked by weight.
    /// </summary>
    public DynamicWorldObjectTable.Entry get_random_entry(DynamicWorldObjectTableVariant variant)
    {
        DynamicWorldObjectTable table = m_dynamic_world_object_tables.Find(x => x.DynamicWorldObjectTableVariant == variant);
        if (table == null)
        {
            return null;
        }

        return WeightedObjectHelper.get_random_weighted_entry(table.Entries);
    }

    /// <summary>
    /// Sets level.MaxAssistPoints to the most the spending loop could add over the worst options.
    /// It calls setup_dynamic_world_object_tables first, so the tables are loaded before this runs.
    /// </summary>
    public void calculate_max_assist_points(LevelBase level, List<WorldObjectBase> world_objects)
    {
        setup_dynamic_world_object_tables();

        level.MaxAssistPoints = 0;

        Dictionary<DynamicWorldObjectTableVariant, int> worst_dynamic_world_object_entry_assist_points = new Dictionary<DynamicWorldObjectTableVariant, int>();
        Dictionary<DynamicWorldObjectTableVariant, int> best_dynamic_world_object_entry_assist_points = new Dictionary<DynamicWorldObjectTableVariant, int>();
        Dictionary<LootTableVariant, int> loot_entry_instance_count = new Dictionary<LootTableVariant, int>();
        Dictionary<LootTableVariant, int> worst_loot_entry_assist_points = new Dictionary<LootTableVariant, int>();
        Dictionary<LootTableVariant, int> best_loot_entry_assist_points = new Dictionary<LootTableVariant, int>();

        foreach (DynamicWorldObjectTable table in m_dynamic_world_object_tables)
        {
            // Sorting puts the best-paying entry first and the worst last, and the order stays on
            // the table after this call. The lookups in is_optimal and fetch_candidate_entries see
            // the sorted lists afterwards.
            table.Entries.Sort(delegate(DynamicWorldObjectTable.Entry x, DynamicWorldObjectTable.Entry y)
            {
                return get_assist_points(y).CompareTo(get_assist_points(x));
            });

            worst_dynamic_world_object_entry_assist_points[table.DynamicWorldObjectTableVariant] = get_assist_points(table.Entries.last());
            best_dynamic_world_object_entry_assist_points[table.DynamicWorldObjectTableVariant] = get_assist_points(table.Entries.first());
        }

        foreach (LootTable table in MonoBehaviourSingleton<LootManager>.Instance.LootTables)
        {
            table.Entries.Sort(delegate(LootTable.Entry x, LootTable.Entry y)
            {
                return get_assist_points(y).CompareTo(get_assist_points(x));
            });

            worst_loot_entry_assist_points[table.LootTableVariant] = get_assist_points(table.Entries.last());
            best_loot_entry_assist_points[table.LootTableVariant] = get_assist_points(table.Entries.first());
            // Only loot variants that LootManager has a table for are counted. Objects whose
            // variant has no table add nothing.
            loot_entry_instance_count[table.LootTableVariant] = 0;
        }

        foreach (WorldObjectBase world_object in world_objects)
        {
            LootTableEntryData loot_table_entry_data = world_object.GetComponent<LootTableEntryData>();
            if (loot_table_entry_data != null && loot_entry_instance_count.ContainsKey(loot_table_entry_data.LootTableVariant))
            {
                ++loot_entry_instance_count[loot_table_entry_data.LootTableVariant];
            }

            DynamicWorldObjectTableEntryData dynamic_world_object_entry_data = world_object.GetComponent<DynamicWorldObjectTableEntryData>();
            if (dynamic_world_object_entry_data != null)
            {
                DynamicWorldObjectTableVariant variant = dynamic_world_object_entry_data.DynamicWorldObjectTableVariant;
                if (best_dynamic_world_object_entry_assist_points.ContainsKey(variant) && worst_dynamic_world_object_entry_assist_points.ContainsKey(variant))
                {
                    // Each dynamic object adds the spread between its table's best and worst
                    // entries. For example, best 5 and worst 1 add 4.
                    level.MaxAssistPoints += best_dynamic_world_object_entry_assist_points[variant] - worst_dynamic_world_object_entry_assist_points[variant];
                }
            }

            foreach (DynamicDifficultyFloat dynamic_float in world_object.DynamicDifficultyFloats)
            {
                // Tunable floats add their own assist points in full.
                level.MaxAssistPoints += dynamic_float.AssistPoints;
            }
        }

        foreach (KeyValuePair<LootTableVariant, int> kvp in loot_entry_instance_count)
        {
            // Each loot variant adds its object count times its spread. For example, 3 objects
            // with best 5 and worst 1 add 12.
            level.MaxAssistPoints += kvp.Value * (best_loot_entry_assist_points[kvp.Key] - worst_loot_entry_assist_points[kvp.Key]);
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Prices a loot entry by its dominant player resource. An entry that is null, has type Invalid
    /// or has no configured type is worth 0.
    /// </summary>
    private int get_assist_points(LootTable.Entry entry)
    {
        if (entry == null)
        {
            return 0;
        }

        PlayerResourceType player_resource_type = entry.get_dominant_player_resource_type();
        if (player_resource_type == PlayerResourceType.Invalid)
        {
            return 0;
        }

        PlayerResourceAssistPoints player_resource_assist_points = m_player_resource_assist_points.Find(x => x.PlayerResourceType == player_resource_type);
        if (player_resource_assist_points == null)
        {
            return 0;
        }

        return player_resource_assist_points.AssistPoints;
    }
    /// <summary>
    /// Looks up the entry's own type and vitality; an unconfigured pair is worth 0.
    /// </summary>
    private int get_assist_points(DynamicWorldObjectTable.Entry entry)
    {
        if (entry == null)
        {
            return 0;
        }

        if (entry.WorldObjectType == WorldObjectType.Invalid)
        {
            return 0;
        }

        WorldObjectAssistPoints world_object_assist_points = m_world_object_assist_points.Find(x => x.WorldObjectType == entry.WorldObjectType && x.Vitality == entry.Vitality);
        if (world_object_assist_points == null)
        {
            return 0;
        }

        return world_object_assist_points.AssistPoints;
    }
    private void spend_assist_points(List<WorldObjectBase> world_objects)
    {
        // Adds this load's gain to the stored budget first, then spends the whole stored amount.
        m_remaining_assist_points = calculate_current_assist_points();

        build_tuning_table(world_objects);
        int num_loops = 0;
        // The loop stops when the budget reaches zero or below, when every entry has been removed
        // as optimal or not improvable, or at MAX_SPEND_ITERATIONS.
        while (m_remaining_assist_points > 0 && m_tuning_table.Count > 0)
        {
            // Picks a random entry weighted by Weight, so kinds with a higher configured weight
            // are improved more often.
            TuningTableEntry entry = WeightedObjectHelper.get_random_weighted_entry(m_tuning_table);
            switch (entry.TuningTableEntryType)
            {
            case TuningTableEntryType.BallAcceleration:
            case TuningTableEntryType.DynamicFloat:
            case TuningTableEntryType.PaddleLength:
                improve_dynamic_float_entry(entry);
                break;

            case TuningTableEntryType.Loot:
                improve_loot_entry(entry);
                break;

            case TuningTableEntryType.WorldObject:
                improve_world_object_entry(entry);
                break;
            }

            ++num_loops;
            if (num_loops == MAX_SPEND_ITERATIONS)
            {
                break;
            }
        }
    }
    private void build_tuning_table(List<WorldObjectBase> world_objects)
    {
        if (m_tuning_table == null)
        {
            m_tuning_table = new List<TuningTableEntry>(1000);
        }
        else
        {
            m_tuning_table.Clear();
        }

        // Each kind of weight is looked up by its type in the inspector list.
        int ball_acceleration_weight = m_tuning_table_weights.Find(x => x.TuningTableEntryType == TuningTableEntryType.BallAcceleration).Weight;
        int paddle_length_weight = m_tuning_table_weights.Find(x => x.TuningTableEntryType == TuningTableEntryType.PaddleLength).Weight;
        int dynamic_float_weight = m_tuning_table_weights.Find(x => x.TuningTableEntryType == TuningTableEntryType.DynamicFloat).Weight;
        int loot_weight = m_tuning_table_weights.Find(x => x.TuningTableEntryType == TuningTableEntryType.Loot).Weight;
        int world_object_weight = m_tuning_table_weights.Find(x => x.TuningTableEntryType == TuningTableEntryType.WorldObject).Weight;

        TuningTableEntry entry;
        // Ball acceleration and paddle length are always added, even if they are already optimal
        // or their payload is null. improve_dynamic_float_entry removes them on their first pick
        // if they cannot be improved.
        m_tuning_table.Add(entry = new TuningTableEntry { TuningTableEntryType = TuningTableEntryType.BallAcceleration, Payload = MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime, Weight = ball_acceleration_weight });
        m_tuning_table.Add(entry = new TuningTableEntry { TuningTableEntryType = TuningTableEntryType.PaddleLength, Payload = MonoBehaviourSingleton<Paddle>.Instance.ColliderLength, Weight = paddle_length_weight });

        foreach (WorldObjectBase world_object in world_objects)
        {
            List<DynamicDifficultyFloat> dynamic_floats = world_object.DynamicDifficultyFloats;
            foreach (DynamicDifficultyFloat dynamic_float in dynamic_floats)
            {
                // Floats that are already optimal are left out, so they never use up a pick.
                if (!dynamic_float.IsOptimal)
                {
                    m_tuning_table.Add(entry = new TuningTableEntry { TuningTableEntryType = TuningTableEntryType.DynamicFloat, Payload = dynamic_float, Weight = dynamic_float_weight });
                }
            }

            // Only objects that come from a dynamic table and still have a better option join the
            // table.
            if (world_object.DynamicWorldObjectTableEntryData != null && !is_optimal(world_object))
            {
                m_tuning_table.Add(entry = new TuningTableEntry { TuningTableEntryType = TuningTableEntryType.WorldObject, Payload = world_object, Weight = world_object_weight });
            }

            if (world_object.LootTableEntryData != null && !is_optimal(world_object.LootTableEntryData))
            {
                m_tuning_table.Add(entry = new TuningTableEntry { TuningTableEntryType = TuningTableEntryType.Loot, Payload = world_object.LootTableEntryData, Weight = loot_weight });
            }
        }
    }
    private void improve_dynamic_float_entry(TuningTableEntry entry)
    {
        // Convert.ToString gives an empty string for a null payload. A null payload therefore
        // reaches the cast below, which removes the entry.
        string original_payload = Convert.ToString(entry.Payload);
        DynamicDifficultyFloat dynamic_float = entry.Payload as DynamicDifficultyFloat;
        if (dynamic_float == null)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        // The float is given the remaining budget, and it reports what it spent. int.MaxValue
        // means it could not improve.
        int assist_points = dynamic_float.improve(m_remaining_assist_points);
        if (assist_points == int.MaxValue)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        // The entry stays in the table after an improvement that is not yet optimal, so it can be
        // picked again later.
        m_remaining_assist_points -= assist_points;
        bool is_optimal = dynamic_float.IsOptimal;
        if (is_optimal)
        {
            m_tuning_table.Remove(entry);
        }

        if (m_log_point_spending)
        {
            log_point_spending(assist_points, original_payload, entry.Payload.ToString(), is_optimal);
        }
    }
    private void improve_loot_entry(TuningTableEntry entry)
    {
        // The text is captured before the change so the log gets both the old and the new state.
        string original_payload = entry.Payload.ToString();
        LootTableEntryData loot_entry_data = entry.Payload as LootTableEntryData;
        if (loot_entry_data == null)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        // An entry can become optimal after it was added, because the budget shrinks, so it is
        // checked again before any spending.
        if (is_optimal(loot_entry_data))
        {
            m_tuning_table.Remove(entry);

            if (m_log_point_spending)
            {
                log_optimal(original_payload);
            }

            return;
        }

        // int.MaxValue is the shared sign for no upgrade and removes the entry. Any other result
        // is the points spent.
        int assist_points = improve(loot_entry_data);
        if (assist_points == int.MaxValue)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        m_remaining_assist_points -= assist_points;
        bool is_optimal_now = is_optimal(loot_entry_data);
        if (is_optimal_now)
        {
            m_tuning_table.Remove(entry);
        }

        if (m_log_point_spending)
        {
            log_point_spending(assist_points, original_payload, entry.Payload.ToString(), is_optimal_now);
        }
    }
    private void improve_world_object_entry(TuningTableEntry entry)
    {
        string original_payload = entry.Payload.ToString();
        WorldObjectBase world_object = entry.Payload as WorldObjectBase;
        if (world_object == null)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        if (is_optimal(world_object))
        {
            m_tuning_table.Remove(entry);

            if (m_log_point_spending)
            {
                log_optimal(original_payload);
            }

            return;
        }

        // swap puts a new object in the cell. The cell is captured first, so the new object can be
        // read back afterwards.
        Cell parent_cell = world_object.RootCell;
        int assist_points = improve(world_object);
        if (assist_points == int.MaxValue)
        {
            m_tuning_table.Remove(entry);
            return;
        }

        m_remaining_assist_points -= assist_points;
        world_object = parent_cell.WorldObject;
        bool is_optimal_now = is_optimal(world_object);
        if (is_optimal_now)
        {
            m_tuning_table.Remove(entry);
        }

        // The payload moves to the new object, so later picks and the log act on what is now in
        // the cell.
        entry.Payload = world_object;

        if (m_log_point_spending)
        {
            log_point_spending(assist_points, original_payload, entry.Payload.ToString(), is_optimal_now);
        }
    }
    /// <summary>
    /// Upgrades a world object to a higher-priced entry from its variant's table and returns the
    /// difference in points. For example, going from 2 to 5 spends 3. A missing price, no
    /// candidates or a failed lookup returns int.MaxValue and changes nothing.
    /// </summary>
    private int improve(WorldObjectBase world_object)
    {
        WorldObjectAssistPoints current_assist_points = m_world_object_assist_points.Find(x => x.WorldObjectType == world_object.WorldObjectType && x.Vitality == world_object.Vitality);
        if (current_assist_points == null)
        {
            return int.MaxValue;
        }

        DynamicWorldObjectTableVariant dynamic_world_object_table_variant = world_object.DynamicWorldObjectTableEntryData.DynamicWorldObjectTableVariant;
        // While playing, candidates whose extra cost exceeds the remaining budget are already left
        // out here.
        List<DynamicWorldObjectTable.Entry> candidate_entries = fetch_candidate_entries(dynamic_world_object_table_variant, current_assist_points.AssistPoints);
        if (candidate_entries.Count == 0)
        {
            return int.MaxValue;
        }

        // Keeps only candidates that pay strictly more than the current object, so an upgrade
        // never spends zero or negative points.
        candidate_entries.RemoveAll(delegate(DynamicWorldObjectTable.Entry x)
        {
            return m_world_object_assist_points.Find(y => x.WorldObjectType == y.WorldObjectType && x.Vitality == y.Vitality).AssistPoints <= current_assist_points.AssistPoints;
        });

        DynamicWorldObjectTable.Entry upgrade_entry = WeightedObjectHelper.get_random_weighted_entry(candidate_entries);
        if (upgrade_entry == null)
        {
            return int.MaxValue;
        }

        WorldObjectAssistPoints upgrade_assist_points = m_world_object_assist_points.Find(x => x.WorldObjectType == upgrade_entry.WorldObjectType && x.Vitality == upgrade_entry.Vitality);
        if (upgrade_assist_points == null)
        {
            return int.MaxValue;
        }

        // The final argument is passed as true. The object is swapped for one with the chosen type
        // and vitality.
        MonoBehaviourSingleton<WorldObjectManager>.Instance.swap(world_object, upgrade_assist_points.WorldObjectType, upgrade_assist_points.Vitality, true);
        return upgrade_assist_points.AssistPoints - current_assist_points.AssistPoints;
    }
    /// <summary>
    /// Reports whether a world object has no affordable, strictly better option in its table. An
    /// object with no configured price or a price of 0 counts as optimal.
    /// </summary>
    private bool is_optimal(WorldObjectBase world_object)
    {
        WorldObjectAssistPoints assist_points = m_world_object_assist_points.Find(x => x.WorldObjectType == world_object.WorldObjectType && x.Vitality == world_object.Vitality);
        if (assist_points == null)
        {
            return true;
        }

        if (assist_points.AssistPoints == 0)
        {
            return true;
        }

        // While playing this reads m_remaining_assist_points, so the result can change as the
        // budget is spent.
        List<DynamicWorldObjectTable.Entry> candidatate_entries = fetch_candidate_entries(world_object.DynamicWorldObjectTableEntryData.DynamicWorldObjectTableVariant, assist_points.AssistPoints);
        candidatate_entries.RemoveAll(delegate(DynamicWorldObjectTable.Entry x)
        {
            return m_world_object_assist_points.Find(y => x.WorldObjectType == y.WorldObjectType && x.Vitality == y.Vitality).AssistPoints <= assist_points.AssistPoints;
        });

        if (candidatate_entries.Count == 0)
        {
            return true;
        }

        DynamicWorldObjectTable.Entry upgrade_entry = WeightedObjectHelper.get_random_weighted_entry(candidatate_entries);
        if (upgrade_entry == null)
        {
            return true;
        }

        // Candidates follow the descending order set in Awake, so the first is the most helpful
        // option. If it has the current object's own type and vitality, this counts as already at
        // the top.
        return candidatate_entries.first().WorldObjectType == world_object.WorldObjectType && candidatate_entries.first().Vitality == world_object.Vitality;
    }
    /// <summary>
    /// Upgrades pending loot to a resource type worth more, within the remaining budget. It returns
    /// the difference in points, or int.MaxValue when no upgrade is made.
    /// </summary>
    private int improve(LootTableEntryData loot_entry_data)
    {
        PlayerResourceType player_resource_type = loot_entry_data.PendingLootEntry.get_dominant_player_resource_type();
        PlayerResourceAssistPoints current_assist_points = m_player_resource_assist_points.Find(x => x.PlayerResourceType == player_resource_type);
        if (current_assist_points == null)
        {
            return int.MaxValue;
        }

        // Candidates come from LootManager, for this variant and the configured resource types.
        List<LootTable.Entry> candidate_entries = MonoBehaviourSingleton<LootManager>.Instance.fetch_matching_entries(loot_entry_data.LootTableVariant, m_tuning_player_resources_types);
        if (candidate_entries.Count == 0)
        {
            return int.MaxValue;
        }

        // Drops entries that are not worth more than the current loot, and entries whose full
        // price is more than the remaining budget.
        candidate_entries.RemoveAll(delegate(LootTable.Entry x)
        {
            int assist_points = m_player_resource_assist_points.Find(y => x.get_dominant_player_resource_type() == y.PlayerResourceType).AssistPoints;
            return assist_points <= current_assist_points.AssistPoints || assist_points > m_remaining_assist_points;
        });

        LootTable.Entry upgrade_entry = WeightedObjectHelper.get_random_weighted_entry(candidate_entries);
        if (upgrade_entry == null)
        {
            return int.MaxValue;
        }

        PlayerResourceType upgrade_type = upgrade_entry.get_dominant_player_resource_type();
        PlayerResourceAssistPoints upgrade_assist_points = m_player_resource_assist_points.Find(x => x.PlayerResourceType == upgrade_type);
        // An upgrade priced at 0 is refused, because spending it would not lower the budget.
        if (upgrade_assist_points.AssistPoints == 0)
        {
            return int.MaxValue;
        }

        // The loot data itself can reject the change. That also counts as no upgrade.
        if (!loot_entry_data.improve_pending_loot(upgrade_type))
        {
            return int.MaxValue;
        }

        return upgrade_assist_points.AssistPoints - current_assist_points.AssistPoints;
    }
    /// <summary>
    /// Loot with no pending entry or an unpriced dominant type counts as optimal. Otherwise the
    /// loot is optimal when no strictly better candidate is left.
    /// </summary>
    private bool is_optimal(LootTableEntryData loot_entry_data)
    {
        if (loot_entry_data.PendingLootEntry == null)
        {
            return true;
        }

        PlayerResourceType player_resource_type = loot_entry_data.PendingLootEntry.get_dominant_player_resource_type();
        PlayerResourceAssistPoints current_assist_points = m_player_resource_assist_points.Find(x => x.PlayerResourceType == player_resource_type);
        if (current_assist_points == null)
        {
            return true;
        }

        List<LootTable.Entry> candidate_entries = MonoBehaviourSingleton<LootManager>.Instance.fetch_matching_entries(loot_entry_data.LootTableVariant, m_tuning_player_resources_types);
        candidate_entries.RemoveAll(delegate(LootTable.Entry x)
        {
            return m_player_resource_assist_points.Find(y => x.get_dominant_player_resource_type() == y.PlayerResourceType).AssistPoints <= current_assist_points.AssistPoints;
        });

        if (candidate_entries.Count == 0)
        {
            return true;
        }

        // The budget filter applies only while playing. In the editor, any better entry counts.
        if (Application.isPlaying)
        {
            candidate_entries.RemoveAll(delegate(LootTable.Entry x)
            {
                return m_player_resource_assist_points.Find(y => x.get_dominant_player_resource_type() == y.PlayerResourceType).AssistPoints - current_assist_points.AssistPoints > m_remaining_assist_points;
            });

            if (candidate_entries.Count == 0)
            {
                return true;
            }
        }

        LootTable.Entry upgrade_entry = WeightedObjectHelper.get_random_weighted_entry(candidate_entries);
        if (upgrade_entry == null)
        {
            return true;
        }

        return candidate_entries.first().get_dominant_player_resource_type() == player_resource_type;
    }
    private void log_point_spending(int assist_points, string original_payload, string new_payload, bool is_optimal)
    {
    }
    private void log_optimal(string payload)
    {
    }
    /// <summary>
    /// Collects entries from the variant's table whose type and vitality have a configured price
    /// and whose weight is positive. They come out in the descending price order of
    /// m_world_object_assist_points. An unknown variant gives an empty list.
    /// </summary>
    public List<DynamicWorldObjectTable.Entry> fetch_candidate_entries(DynamicWorldObjectTableVariant table_variant, int current_assist_points)
    {
        List<DynamicWorldObjectTable.Entry> candidate_entries = new List<DynamicWorldObjectTable.Entry>(10);
        DynamicWorldObjectTable table = m_dynamic_world_object_tables.Find(x => x.DynamicWorldObjectTableVariant == table_variant);
        if (table == null)
        {
            return candidate_entries;
        }

        foreach (WorldObjectAssistPoints wap in m_world_object_assist_points)
        {
            // While playing, options whose extra cost over current_assist_points exceeds the
            // remaining budget are skipped. Outside play mode the budget is not checked.
            if (Application.isPlaying && wap.AssistPoints - current_assist_points > m_remaining_assist_points)
            {
                continue;
            }

            candidate_entries.AddRange(table.Entries.FindAll(x => x.WorldObjectType == wap.WorldObjectType && x.Vitality == wap.Vitality && x.Weight > 0));
        }

        return candidate_entries;
    }
    /// <summary>
    /// Sets PlayerRating to the weighted average of the grades of all levels before the current
    /// progression index. Recent levels weigh more.
    /// </summary>
    private void calculate_player_rating()
    {
        float total_weighted_grades = 0f;
        float total_weight = 0f;
        for (int i = 0; i < MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex; ++i)
        {
            float weight = get_level_weight(i);
            total_weighted_grades += get_level_grade(i) * weight;
            total_weight += weight;
        }

        // With no earlier levels, or with every weight decayed to 0, the rating stays as it was.
        if (total_weight == 0f)
        {
            return;
        }

        PlayerRating = total_weighted_grades / total_weight;
    }
    /// <summary>
    /// A level with no stored grade is given the current rating and saved, so later averages
    /// include the same value.
    /// </summary>
    private float get_level_grade(int level_index)
    {
        string save_key = string.Format(LEVEL_GRADE_SAVE_KEY, level_index);
        if (!SaveSystem.has_key(save_key, SaveKeyType.Other))
        {
            SaveSystem.set_float(save_key, PlayerRating);
        }

        return SaveSystem.get_float(save_key);
    }
    private float get_level_weight(int level_index)
    {
        // Weight falls with distance from the newest level. For example, with index 5, exponent 2
        // and decay 0.1, level 2 gets 1 - 2² × 0.1 = 0.6. Weights never go below 0.
        return Mathf.Max(0f, 1 - Mathf.Pow(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex - level_index - 1, m_weight_decay_exponent) * m_weight_decay);
    }
    private void reset_current_level_values()
    {
        int current_index = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
        // The stored budget is set back to the base amount for this level, and both counters are
        // set to 0.
        CurrentLevelAssistPoints = m_base_assist_points.is_index_valid(current_index) ? m_base_assist_points[current_index] : 0;
        CurrentLevelNumFails = 0;
        CurrentLevelNumLaunches = 0;
    }
    /// <summary>
    /// Adds this load's gain to the stored budget and returns the clamped total.
    /// </summary>
    private int calculate_current_assist_points()
    {
        // The first fail adds no growth. Each further fail raises the multiplier by
        // m_weight_growth. For example, 3 fails at 0.5 give 1 + 0.5 × 2 = 2.
        float weight = Mathf.Max(0f, 1f + m_weight_growth * Mathf.Max(0, CurrentLevelNumFails - 1));
        float max_diff = m_assist_points_max_gain - m_assist_points_min_gain;
        // A lower rating moves the gain from min toward max. For example, min 2, max 10, rating
        // 0.75 and weight 2 give 8 × 0.25 × 2 + 2 = 6.
        float delta_assist_points = max_diff * (1f - PlayerRating) * weight + m_assist_points_min_gain;
        // The total is clamped to 0..MaxAssistPoints and rounded before it is saved.
        CurrentLevelAssistPoints = Mathf.RoundToInt(Mathf.Clamp(CurrentLevelAssistPoints + delta_assist_points, 0, MaxAssistPoints));
        return CurrentLevelAssistPoints;
    }
    /// <summary>
    /// Tables are gathered from direct children only once, when the list is empty. After that,
    /// setup runs on every table at each call.
    /// </summary>
    private void setup_dynamic_world_object_tables()
    {
        if (m_dynamic_world_object_tables == null)
        {
            m_dynamic_world_object_tables = new List<DynamicWorldObjectTable>();
        }

        if (m_dynamic_world_object_tables.Count == 0)
        {
            m_dynamic_world_object_tables.AddRange(GameHelper.get_components_in_direct_children<DynamicWorldObjectTable>(transform, false));
        }

        m_dynamic_world_object_tables.ForEach(x => x.setup());
    }

    #endregion

    #region Callbacks

    private void on_ball_state_changed_listener(BallState state)
    {
        if (!MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel)
        {
            return;
        }

        // A ball leaving play counts as a fail only when no level balls are left.
        if (state == BallState.OUT_OF_BOUNDS && !MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.LevelBalls, 1))
        {
            ++CurrentLevelNumFails;
        }
    }
    private void on_level_setup_start_listener()
    {
        setup_dynamic_world_object_tables();
    }
    /// <summary>
    /// Stores a grade of 0 or more for the level the first time it is completed. Later completions
    /// keep the first grade.
    /// </summary>
    private void on_all_objectives_complete_listener(ObjectiveBase final_objective)
    {
        string save_key = string.Format(LEVEL_GRADE_SAVE_KEY, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index);
        if (SaveSystem.has_key(save_key, SaveKeyType.Other))
        {
            return;
        }

        // Par times an A/B multiplier gives the number of launches at which the grade reaches 0. A
        // result of 0 is skipped, so the division below never divides by zero.
        float max_balls_used = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Par * m_max_death_multiplier;
        if (max_balls_used == 0)
        {
            return;
        }

        // The first launch is free. For example, with par 4, multiplier 2 and 3 launches, the
        // grade is 1 - 2/8 = 0.75.
        float level_grade = Mathf.Max(0f, 1f - (CurrentLevelNumLaunches - 1) / max_balls_used);
        SaveSystem.set_float(save_key, level_grade);
    }
    /// <summary>
    /// Runs when the player moves to another level. The reset happens first, so it uses the new
    /// index. The rating then averages all levels before that index.
    /// </summary>
    private void on_level_progression_listener(int current_index, int delta)
    {
        reset_current_level_values();
        calculate_player_rating();
    }
    private void on_level_quiting_listener(LevelQuitSource source)
    {
        if (!MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel)
        {
            return;
        }

        // Quitting through a button counts as a fail. Other quit sources do not.
        if (source == LevelQuitSource.Button)
        {
            ++CurrentLevelNumFails;
        }
    }
    private void on_player_resource_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source)
    {
        if (!MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel)
        {
            return;
        }

        // Only spending counts, because gaining balls gives a positive delta.
        if (delta > 0)
        {
            return;
        }

        if (source == PlayerResourceSource.BallLaunch || source == PlayerResourceSource.LevelAbandoned || source == PlayerResourceSource.DebugMenu)
        {
            // delta is negative here, so subtracting it adds launches. For example, a delta of -1
            // adds 1.
            CurrentLevelNumLaunches -= delta;
        }
    }
    private void on_objects_loaded_listener(List<WorldObjectBase> world_objects)
    {
        if (!MonoBehaviourSingleton<LevelManager>.Instance.IsPlayingCurrentLevel)
        {
            return;
        }

        // When no budget is stored yet, the base values are seeded first. After that, each load of
        // the level raises the budget and spends it again.
        if (!SaveSystem.has_key(CURRENT_LEVEL_ASSIST_POINTS_SAVE_KEY, SaveKeyType.Other))
        {
            reset_current_level_values();
        }

        spend_assist_points(world_objects);
    }

    #endregion

    #region MonoBehaviour Functions

    private void Awake()
    {
        // The singleton is registered first, so the instance exists before the lists are prepared
        // or any event is heard.
        MonoBehaviourSingleton<DynamicDifficultyManager>.Instance = this;

        m_assist_points_min_gain = ABVariables.ASSIST_POINTS_MIN_GAIN.Value;
        m_assist_points_max_gain = ABVariables.ASSIST_POINTS_MAX_GAIN.Value;
        m_assist_points_max_percent = ABVariables.ASSIST_POINTS_MAX_PERCENT.Value;
        m_max_death_multiplier = ABVariables.MAX_DEATH_MULTIPLIER.Value;
        m_dynamic_exponential_bias = ABVariables.DYNAMIC_EXPONENTIAL_BIAS.Value;
        m_value_reserved = ABVariables.VALUE_RESERVED.Value;
        m_weight_decay = ABVariables.WEIGHT_DECAY.Value;
        m_weight_decay_exponent = ABVariables.WEIGHT_DECAY_EXPONENT.Value;
        m_weight_growth = ABVariables.WEIGHT_GROWTH.Value;

        // Both price lists are sorted from most to fewest points, and the candidate order used
        // elsewhere depends on this.
        m_player_resource_assist_points.Sort(delegate(PlayerResourceAssistPoints x, PlayerResourceAssistPoints y)
        {
            return y.AssistPoints.CompareTo(x.AssistPoints);
        });

        m_world_object_assist_points.Sort(delegate(WorldObjectAssistPoints x, WorldObjectAssistPoints y)
        {
            return y.AssistPoints.CompareTo(x.AssistPoints);
        });

        // Copies the resource types in the sorted order for the loot candidate lookups.
        m_tuning_player_resources_types = new List<PlayerResourceType>(m_player_resource_assist_points.Count);
        m_player_resource_assist_points.ForEach(x => m_tuning_player_resources_types.Add(x.PlayerResourceType));

        // The listeners are added to static events, so they receive events from every level.
        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
        LevelManager.on_level_progression_event += on_level_progression_listener;
        LevelManager.on_level_quiting_event += on_level_quiting_listener;
        PlayerResource.on_level_balls_changed_event += on_player_resource_level_balls_changed_listener;
        WorldObjectManager.on_objects_loaded_event += on_objects_loaded_listener;
    }

    #endregion
}
