/*
 * Scene singleton that owns the loot tables and spawns and pools LootBase instances. Picking an
 * entry takes two weighted random draws, first a table and then an entry in it. A LootTableVariant
 * or PlayerResourceType of Invalid means no filtering on that axis. Every spawn_random overload
 * ends in spawn_loot. That method maps the entry's dominant resource type to a ResourceID, takes
 * an instance from ResourceManager, places it and calls on_spawned. Listeners on LootBase events,
 * level quit and world-object kills return loot to the pool or drop new loot along a curved path.
 * m_spawned_loot tracks the live instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LootManager : MonoBehaviourSingleton<LootManager>
{
    public static event Action<LootBase> on_loot_spawned_event;

    [Serializable]
    private class LootResourceID
    {
        [SerializeField] private ResourceID m_resource_id;
        [SerializeField] private PlayerResourceType m_player_resouce_type = PlayerResourceType.Invalid;

        public PlayerResourceType PlayerResourceType { get { return m_player_resouce_type; } }
        public ResourceID ResourceID { get { return m_resource_id; } }
    }

    [SerializeField] private Transform m_temp_object_container;
    [SerializeField] private int m_loot_path_min_row;
    [SerializeField] private float m_loot_path_radius;
    [SerializeField] private float m_loot_path_duration;
    [SerializeField] private float m_loot_homing_factor;
    [SerializeField] private List<LootResourceID> m_resource_ids;

    /// <summary>
    /// Live instances; added in spawn_loot and removed only in return_to_pool.
    /// </summary>
    private List<LootBase> m_spawned_loot = new List<LootBase>(100);
    private List<LootTable> m_loot_tables;
    private bool m_preload_complete;

    public int NumSpawned { get { return m_spawned_loot.Count; } }

    public List<LootTable> LootTables
    {
        // Even when the list is not rebuilt, setup_loot_tables calls setup on every table each
        // time it runs.
        get
        {
            if (m_loot_tables == null || m_loot_tables.Count == 0 || !Application.isPlaying) // !isPlaying fixes runtime warnings in editor.
                setup_loot_tables();

            return m_loot_tables;
        }
    }

    public float HomingFactor { get { return m_loot_homing_factor; } }

    public LootBase get_closest_object(Vector3 origin, float y_min = float.MinValue)
    {
        // The default y_min means no filter; otherwise only loot strictly above y_min is
        // considered.
        List<LootBase> x_options = y_min > float.MinValue ?
            m_spawned_loot.FindAll(x => x.Position.y > y_min) :
            m_spawned_loot;
        return GameHelperBoA.calculate_closest(origin, x_options, float.MaxValue, searching_for_max: false);
    }

    /// <summary>
    /// Reads m_loot_tables directly, so the tables must already be set up. Matches are appended in
    /// the order of player_resources, so a repeated type adds its entries twice. An unknown variant
    /// gives an empty list.
    /// </summary>
    public List<LootTable.Entry> fetch_matching_entries(LootTableVariant loot_table_variant, List<PlayerResourceType> player_resources)
    {
        List<LootTable.Entry> result = new List<LootTable.Entry>(10);
        LootTable loot_table = m_loot_tables.Find(x => x.LootTableVariant == loot_table_variant);

        if (loot_table == null)
            return result;

        foreach (PlayerResourceType player_resource_type in player_resources)
            result.AddRange(loot_table.Entries.FindAll(x => x.get_dominant_player_resource_type() == player_resource_type));

        return result;
    }

    /// <summary>
    /// A null loot_data gives null, which spawn_loot then ignores.
    /// </summary>
    public LootTable.Entry get_random_entry(LootTableEntryData loot_data)
    {
        if (loot_data == null)
            return null;

        return get_random_entry(loot_data.PlayerResourceType, loot_data.LootTableVariant);
    }

    public LootTable.Entry get_random_entry(LootTableEntryData loot_data, PlayerResourceType player_resource_type)
    {
        if (loot_data == null)
            return null;

        return get_random_entry(player_resource_type, loot_data.LootTableVariant);
    }

    public void spawn_random(LootTableEntryData loot_data)
    {
        if (loot_data == null)
            return;

        spawn_loot(get_random_entry(loot_data), loot_data.transform.position, SpawnSource.Normal);
    }

    public void spawn_random(LootTableEntryData loot_data, Vector3 position)
    {
        if (loot_data == null)
            return;

        spawn_loot(get_random_entry(loot_data), position, SpawnSource.Normal);
    }

    public void spawn_random(PlayerResourceType player_resource_type, Vector3 position, SpawnSource source)
    {
        // LootTableVariant.Invalid here means candidate tables come from every variant.
        spawn_loot(get_random_entry(player_resource_type, LootTableVariant.Invalid), position, source);
    }

    public void spawn_random(PlayerResourceType player_resource_type, LootTableVariant loot_table_variant, Vector3 position, SpawnSource source)
    {
        spawn_loot(get_random_entry(player_resource_type, loot_table_variant), position, source);
    }

    public void spawn_random(LootTableVariant loot_table_variant, Vector3 position, SpawnSource source)
    {
        // An Invalid variant falls back to a draw over all tables.
        if (loot_table_variant == LootTableVariant.Invalid)
        {
            spawn_random(position, source);
            return;
        }

        spawn_loot(get_random_entry(loot_table_variant), position, source);
    }

    public void spawn_random(LootTableVariant loot_table_variant, Cell cell, float radius, float duration, SpawnSource source)
    {
        spawn_random(loot_table_variant, get_loot_path(cell, radius, duration), source);
    }

    public void spawn_random(LootTableVariant loot_table_variant, PathBaseSimple path, SpawnSource source)
    {
        if (loot_table_variant == LootTableVariant.Invalid)
        {
            // The path's position at time 0 becomes the spawn position, so the loot starts where
            // its path starts.
            spawn_loot(get_random_entry(), path.update(0f), path, source);
            return;
        }

        spawn_loot(get_random_entry(loot_table_variant), path, source);
    }

    public void spawn_random(Vector3 position, SpawnSource source)
    {
        spawn_loot(get_random_entry(), position, source);
    }

    /// <summary>
    /// Only tables with at least one entry of the requested type are candidates; the entry is then
    /// drawn among that type's entries. An Invalid type falls back to variant-only selection.
    /// </summary>
    private LootTable.Entry get_random_entry(PlayerResourceType player_resource_type, LootTableVariant loot_table_variant)
    {
        if (player_resource_type == PlayerResourceType.Invalid)
            return get_random_entry(loot_table_variant);

        LootTable loot_table = WeightedObjectHelper.get_random_weighted_entry(get_tables(player_resource_type, loot_table_variant));

        if (loot_table == null)
            return null;

        return WeightedObjectHelper.get_random_weighted_entry(loot_table.get_entries(player_resource_type));
    }

    private LootTable.Entry get_random_entry(LootTableVariant loot_table_variant)
    {
        if (loot_table_variant == LootTableVariant.Invalid)
            return get_random_entry();

        LootTable loot_table = WeightedObjectHelper.get_random_weighted_entry(m_loot_tables.FindAll(x => x.LootTableVariant == loot_table_variant));

        if (loot_table == null)
            return null;

        return WeightedObjectHelper.get_random_weighted_entry(loot_table.Entries);
    }

    private LootTable.Entry get_random_entry()
    {
        LootTable loot_table = WeightedObjectHelper.get_random_weighted_entry(m_loot_tables);

        if (loot_table == null)
            return null;

        return WeightedObjectHelper.get_random_weighted_entry(loot_table.Entries);
    }

    private List<LootTable> get_tables(PlayerResourceType player_resource_type, LootTableVariant loot_table_variant)
    {
        List<LootTable> table_candidates = loot_table_variant == LootTableVariant.Invalid ?
            m_loot_tables : m_loot_tables.FindAll(x => x.LootTableVariant == loot_table_variant);
        List<LootTable> result = new List<LootTable>();

        foreach (LootTable loot_table in table_candidates)
        {
            if (loot_table.get_entries(player_resource_type).Count > 0)
                result.Add(loot_table);
        }

        return result;
    }

    private void spawn_loot(LootTable.Entry loot_entry, PathBaseSimple path, SpawnSource source)
    {
        spawn_loot(loot_entry, path.update(0f), path, source);
    }

    private void spawn_loot(LootTable.Entry loot_entry, Vector3 position, SpawnSource source)
    {
        spawn_loot(loot_entry, position, null, source);
    }

    private void spawn_loot(LootTable.Entry loot_entry, Vector3 position, PathBaseSimple path, SpawnSource source)
    {
        // Returns without spawning when there is no current level, the entry is null, no
        // ResourceID maps to the entry's dominant type, or creation fails.
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null || loot_entry == null)
            return;

        PlayerResourceType resource_type = loot_entry.get_dominant_player_resource_type();
        LootResourceID id = m_resource_ids.Find(x => x.PlayerResourceType == resource_type);

        if (id == null)
            return;

        LootBase loot = MonoBehaviourSingleton<ResourceManager>.Instance.create<LootBase>(id.ResourceID, m_temp_object_container);

        if (loot == null)
            return;

        m_spawned_loot.Add(loot);
        loot.Position = position;
        // Pooled instances keep their old rotation and scale, so both are reset before activation.
        loot.transform.eulerAngles = Vector3.zero;
        loot.transform.localScale = Vector3.one;
        loot.ResourceID = id.ResourceID.ID;
        loot.gameObject.SetActive(true);
        loot.on_spawned(loot_entry, path, source);

        if (on_loot_spawned_event != null)
            on_loot_spawned_event(loot);
    }

    private PathBaseSimple get_loot_path(Vector3 position, float radius, float duration)
    {
        return get_loot_path(LevelCells.get_cell(position), radius, duration);
    }

    /// <summary>
    /// Builds a three-point Bezier curve from the cell, or the origin when the cell is null, to a
    /// random goal within radius on each axis. The goal is clamped between positions of fixed level
    /// cells. The middle point sits above the midpoint by half the start-to-goal distance, e.g.
    /// start (0,0) and goal (2,0) give a midpoint of (1,1).
    /// </summary>
    private PathBaseSimple get_loot_path(Cell cell, float radius, float duration)
    {
        Vector3 cell_position = cell != null ? cell.Position : Vector3.zero;
        PathBaseSimple loot_path = new PathBaseSimple(PathType.Bezier, WrapMode.Clamp);
        List<Vector3> x_points = new List<Vector3>(3) { cell_position };
        float x = cell_position.x + UnityEngine.Random.Range(-radius, radius);
        float y = cell_position.y + UnityEngine.Random.Range(-radius, radius);
        x = Mathf.Clamp(x, LevelCells.get_cell(row: 1, col: 0).Position.x, LevelCells.get_cell(row: 12, col: 0).Position.x);
        y = Mathf.Clamp(y, LevelCells.get_cell(row: 0, col: m_loot_path_min_row).Position.y, LevelCells.get_cell(row: 0, col: 16).Position.y);
        Vector3 goal_position = new Vector3(x, y, 0f);
        Vector3 midpoint = (cell_position + goal_position) * 0.5f + Vector3.up * (goal_position - cell_position).magnitude * 0.5f;
        x_points.Add(midpoint);
        x_points.Add(goal_position);
        loot_path.set_points(x_points, duration);

        return loot_path;
    }

    private void pool_all_loot()
    {
        // Destroyed entries are dropped first; each return_to_pool call then removes index 0, so
        // the loop shrinks the list to empty.
        m_spawned_loot.RemoveAll(x => x == null);

        while (m_spawned_loot.Count > 0)
            return_to_pool(m_spawned_loot[0]);
    }

    private void return_to_pool(LootBase loot)
    {
        if (loot == null)
            return;

        // Deactivated first so it stops moving and reacting to events whichever branch follows.
        loot.gameObject.SetActive(false);

        // An instance that is neither tracked nor known to the pool is destroyed instead of
        // pooled.
        if (!m_spawned_loot.Contains(loot) && !MonoBehaviourSingleton<ResourceManager>.Instance.resource_exists_in_pool(loot))
        {
            GameHelper.destroy_object(loot);
            return;
        }

        m_spawned_loot.Remove(loot);
        MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(loot);
    }

    private void setup_loot_tables()
    {
        if (m_loot_tables == null)
            m_loot_tables = new List<LootTable>();

        // Filled only while empty, from active LootTable components in sorted order.
        if (m_loot_tables.Count == 0)
            m_loot_tables.AddRange(GameHelper.get_sorted_component_list<LootTable>(this, include_inactive: false));

        m_loot_tables.ForEach(x => x.setup());
    }

    private void on_level_setup_start_listener()
    {
        setup_loot_tables();

        // Preloading happens once for the manager's lifetime, while tables are set up on every
        // level start.
        if (m_preload_complete)
            return;

        foreach (LootResourceID resource_id in m_resource_ids)
            MonoBehaviourSingleton<ResourceManager>.Instance.preload<LootBase>(resource_id.ResourceID, m_temp_object_container);

        m_preload_complete = true;
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        pool_all_loot();
    }

    private void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        return_to_pool(loot_event_data.Loot);
    }

    private void on_loot_murder_listener(LootBase loot)
    {
        return_to_pool(loot);
    }

    private void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
    {
        // Friendly-fire kills drop nothing; so do victims that are not WorldObjectBase, have no
        // LootTableEntryData, or have an empty pending entry.
        if (damage_event_data.DamageType == DamageType.FriendlyFire)
            return;

        WorldObjectBase world_object = damage_event_data.Victim as WorldObjectBase;

        if (world_object == null || world_object.LootTableEntryData == null)
            return;

        LootTable.Entry loot_entry = world_object.LootTableEntryData.PendingLootEntry;

        if (loot_entry == null || loot_entry.PlayerResources == null || loot_entry.PlayerResources.Count == 0)
            return;

        // During the celebration or while the ball is Initial, entries whose dominant type comes
        // after LootAmountMax in enum order are skipped.
        if (LevelCelebration.IsPlaying || MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.Initial)
        {
            if (loot_entry.get_dominant_player_resource_type() > PlayerResourceType.LootAmountMax)
                return;
        }

        PathBaseSimple path = get_loot_path(world_object.Center, m_loot_path_radius, m_loot_path_duration);
        spawn_loot(loot_entry, path, SpawnSource.Normal);
    }

    private void Awake()
    {
        // Registers this instance as the singleton before subscribing to the static events.
        MonoBehaviourSingleton<LootManager>.Instance = this;

        LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
        LevelManager.on_level_quit_event += on_level_quit_listener;
        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        LootBase.on_loot_murder_event += on_loot_murder_listener;
        WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
    }
}
