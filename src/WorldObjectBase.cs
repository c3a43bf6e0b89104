using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something on the level grid that balls and projectiles hit: a brick as it is, and the base of
/// every other world object. It covers the cells of its footprint, has as many hit points as its
/// vitality says (Invulnerable has none and takes no damage), and is murdered when they run out:
/// its on_murder runs, it leaves the grid, listeners hear on_world_object_murder_complete_event,
/// and it goes back to the pool. WorldObjectManager places, spawns and removes it.
/// </summary>
public class WorldObjectBase : MonoBehaviour, IPoolResource
{
	public static event Action<DamageEventData> on_world_object_damage_event;
	public static event Action<DamageEventData> on_world_object_murder_complete_event;
	public static event Action<WorldObjectBase> on_world_object_spawned_complete_event;

	[SerializeField]
	private int m_resource_id;
	[SerializeField]
	private Vitality m_vitality = Vitality.One;
	[SerializeField]
	private VisualVariant m_visual_variant = VisualVariant.Invalid;
	[SerializeField]
	private Footprint m_footprint = Footprint._1x1;
	[SerializeField]
	private bool m_flipped;
	/// <summary>
	/// The child that shows the object; the visual for the current hit points is attached under it.
	/// </summary>
	[SerializeField]
	private Transform m_visual_transform;

	protected Transform m_transform;
	protected MeshAnimated m_mesh_animated;

	private Collider2D m_collider;
	private Cell[,] m_cells;
	private int m_cell_count;
	private bool m_is_murdered;
	private List<DynamicDifficultyFloat> m_dynamic_difficulty_floats = new List<DynamicDifficultyFloat>();
	private WorldObjectVisualDefinition m_visual_definition;
	private VisualEffectImpactType m_visual_effect_impact = VisualEffectImpactType.Invalid;
	private VisualEffectMurderType m_visual_effect_murder = VisualEffectMurderType.Invalid;
	private SoundType m_sound_impact = SoundType.Invalid;
	private SoundType m_sound_murder = SoundType.Invalid;

	/// <summary>
	/// A plain world object is a brick; every other kind overrides this.
	/// </summary>
	public virtual WorldObjectType WorldObjectType { get { return WorldObjectType.Brick; } }

	public int ResourceID { get { return m_resource_id; } set { m_resource_id = value; } }

	/// <summary>
	/// VariantA and VariantB are read from the A/B variables ("Type.VariantA") each time.
	/// </summary>
	public Vitality Vitality
	{
		get
		{
			if (m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB)
			{
				return (Vitality)ABVariables.get_object_vitality(WorldObjectType.ToString() + "." + m_vitality.ToString());
			}

			return m_vitality;
		}
	}

	public Vitality VitalityVariant { get { return m_vitality; } }

	public VisualVariant VisualVariant { get { return m_visual_variant; } }

	public bool Flipped { get { return m_flipped; } }

	public Footprint Footprint { get { return m_footprint; } }

	public int NumColumns { get { return WorldObjectVisualDefinition.NUM_COLUMNS[m_footprint]; } }

	public int NumRows { get { return WorldObjectVisualDefinition.NUM_ROWS[m_footprint]; } }

	/// <summary>
	/// The cells covered, [column, row] from the root (lower left) cell; empty while off the grid.
	/// </summary>
	public Cell[,] Cells { get { return m_cells != null ? m_cells : new Cell[0, 0]; } }

	public int CellCount { get { return m_cell_count; } }

	public Cell RootCell { get { return m_cell_count > 0 ? m_cells[0, 0] : null; } }

	public int CurrentHP { get; protected set; }

	public bool IsMurdered { get { return m_is_murdered; } }

	public bool IsBoss { get { return WorldObjectType >= WorldObjectType.BossMinotaur && WorldObjectType < WorldObjectType.Loot; } }

	/// <summary>
	/// True while the object is on its way to its cells (see start_traveling).
	/// </summary>
	public bool IsTraveling { get; private set; }

	/// <summary>
	/// The centre of the root cell when the object sits on the grid.
	/// </summary>
	public Vector3 Position { get { return m_transform.position; } }

	public virtual Vector3 Center { get { return m_collider != null ? m_collider.bounds.center : Position; } }

	public Collider2D Collider { get { return m_collider; } }

	public Transform VisualTransform { get { return m_visual_transform != null ? m_visual_transform : m_transform; } }

	/// <summary>
	/// The difficulty values this object registered when it spawned (see
	/// fetch_dynamic_dificulty_floats).
	/// </summary>
	public List<DynamicDifficultyFloat> DynamicDifficultyFloats { get { return m_dynamic_difficulty_floats; } }

	public LootTableEntryData LootTableEntryData { get { return GetComponent<LootTableEntryData>(); } }

	public DynamicWorldObjectTableEntryData DynamicWorldObjectTableEntryData { get { return GetComponent<DynamicWorldObjectTableEntryData>(); } }

	/// <summary>
	/// Takes the hit: plays the impact, lowers the hit points (a negative amount heals, up to full)
	/// and murders the object when none are left. Hits on a murdered object, or one that cannot be
	/// damaged, change nothing.
	/// </summary>
	public virtual void apply_damage(DamageEventData damage_event_data)
	{
		if (m_is_murdered)
		{
			return;
		}

		damage_event_data.Victim = this;

		if (!can_be_damaged(damage_event_data))
		{
			return;
		}

		Vector3 contact_point = damage_event_data.ContactPoint.HasValue ? damage_event_data.ContactPoint.Value : Center;
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_impact, contact_point);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_impact);

		int previous_hp = CurrentHP;
		CurrentHP = Mathf.Clamp(CurrentHP - damage_event_data.Amount, 0, Mathf.Max((int)Vitality, previous_hp));
		refresh_visual(previous_hp);

		if (on_world_object_damage_event != null)
		{
			on_world_object_damage_event(damage_event_data);
		}

		if (CurrentHP == 0)
		{
			murder(damage_event_data);
		}
	}

	public virtual bool can_be_damaged(DamageEventData damage_event_data)
	{
		return !m_is_murdered && Vitality != Vitality.Invulnerable;
	}

	/// <summary>
	/// Changes the direction a ball leaves in after hitting this object and returns the speed boost
	/// it gets; a plain object leaves the bounce as it is.
	/// </summary>
	public virtual float reflect_and_boost(ref Vector2 direction, Ball ball)
	{
		return 0f;
	}

	/// <summary>
	/// Links the object to others of the level in the editor; a plain object has no links.
	/// </summary>
	public virtual void editor_setup(List<WorldObjectBase> world_objects)
	{
	}

	/// <summary>
	/// True when the save data describes this object: same type on the same root cell.
	/// </summary>
	public bool is_matching_data(WorldObjectSaveDataCommon data)
	{
		return data != null && data.WorldObjectType == WorldObjectType && RootCell != null && RootCell.Column == data.Column && RootCell.Row == data.Row;
	}

	/// <summary>
	/// Takes on saved state: vitality, look, loot, dynamic difficulty table and what the kind of
	/// object reads in apply_sub_class_data.
	/// </summary>
	public void apply_data(WorldObjectSaveData data)
	{
		apply_common_data(data);

		if (data.DynamicDifficultyData != null && data.DynamicDifficultyData.IsValid)
		{
			get_or_add_component<DynamicWorldObjectTableEntryData>().apply_data(data.DynamicDifficultyData);
		}

		apply_loot_data(data.LootData);

		if (!apply_sub_class_data(data))
		{
			Debug.LogWarning(string.Format("{0}: the save data of {1} is not valid for it.", name, WorldObjectType));
		}
	}

	public void apply_data(WorldObjectSaveDataSpawnable data)
	{
		apply_common_data(data);
		apply_loot_data(data.LootData);

		if (!apply_sub_class_data(data))
		{
			Debug.LogWarning(string.Format("{0}: the spawn data of {1} is not valid for it.", name, WorldObjectType));
		}
	}

	/// <summary>
	/// Puts the object on the grid with its footprint from root_cell on, leaving the cells it
	/// covered; cells outside the grid are left out. The transform is not moved.
	/// </summary>
	public void place(Cell root_cell)
	{
		release_cells();

		if (root_cell == null)
		{
			return;
		}

		m_cells = new Cell[NumColumns, NumRows];

		for (int column = 0; column < NumColumns; ++column)
		{
			for (int row = 0; row < NumRows; ++row)
			{
				Cell cell = LevelCells.get_cell(new IntVector2(root_cell.Column + column, root_cell.Row + row));
				m_cells[column, row] = cell;

				if (cell == null)
				{
					continue;
				}

				++m_cell_count;

				if (IsTraveling)
				{
					cell.PendingWorldObject = this;
				}
				else
				{
					cell.WorldObject = this;
				}
			}
		}
	}

	/// <summary>
	/// Brings the object to life in the level (WorldObjectManager calls it once the object is placed
	/// and its data applied) and tells the listeners.
	/// </summary>
	public void spawn()
	{
		on_spawned();

		if (on_world_object_spawned_complete_event != null)
		{
			on_world_object_spawned_complete_event(this);
		}
	}

	/// <summary>
	/// Murders the object whatever its hit points (WorldObjectManager's doom).
	/// </summary>
	public void doom(DamageType damage_type, MonoBehaviour culprit)
	{
		murder(new DamageEventData() { Culprit = culprit, DamageType = damage_type });
	}

	/// <summary>
	/// Takes the object out of the level without a murder (it is being replaced): off the grid,
	/// inactive and back in the pool.
	/// </summary>
	public void recycle()
	{
		gameObject.SetActive(false);
		return_to_pool();
	}

	/// <summary>
	/// While travelling the object only holds its cells as pending and cannot be hit.
	/// </summary>
	public void start_traveling()
	{
		if (IsTraveling)
		{
			return;
		}

		IsTraveling = true;
		set_cells_pending(true);
		on_start_traveling();
	}

	public void stop_traveling()
	{
		if (!IsTraveling)
		{
			return;
		}

		IsTraveling = false;
		set_cells_pending(false);
		on_stop_traveling();
	}

	/// <summary>
	/// The end of the object: on_murder runs (still in place), the object leaves the grid and play,
	/// and then the listeners hear of it. Runs once.
	/// </summary>
	protected void murder(DamageEventData damage_event_data)
	{
		if (m_is_murdered)
		{
			return;
		}

		m_is_murdered = true;
		damage_event_data.Victim = this;
		CurrentHP = 0;

		on_murder(damage_event_data);
		gameObject.SetActive(false);

		if (on_world_object_murder_complete_event != null)
		{
			on_world_object_murder_complete_event(damage_event_data);
		}

		return_to_pool();
	}

	/// <summary>
	/// The murder effect and sound of the object; kinds that do something else when they die
	/// (explode, activate) leave this out.
	/// </summary>
	protected virtual void on_murder(DamageEventData damage_event_data)
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_murder, Center);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_murder);
	}

	/// <summary>
	/// Starts a life in the level: full hit points, the look for them, and the difficulty values
	/// registered, so subclasses may read them after calling this.
	/// </summary>
	protected virtual void on_spawned()
	{
		m_is_murdered = false;
		CurrentHP = Mathf.Max((int)Vitality, 0);

		setup_visual_definition();
		refresh_visual(-1);

		fetch_dynamic_dificulty_floats();

		foreach (DynamicDifficultyFloat dynamic_float in m_dynamic_difficulty_floats)
		{
			if (dynamic_float != null)
			{
				dynamic_float.register(this);
			}
		}
	}

	/// <summary>
	/// Reads what the kind of object keeps in the save data; false when the data does not suit it.
	/// A plain object keeps nothing there.
	/// </summary>
	protected virtual bool apply_sub_class_data(WorldObjectSaveData data)
	{
		return true;
	}

	protected virtual bool apply_sub_class_data(WorldObjectSaveDataSpawnable spawnable_data)
	{
		return true;
	}

	/// <summary>
	/// Refills DynamicDifficultyFloats; subclasses add their own values after calling this.
	/// </summary>
	protected virtual void fetch_dynamic_dificulty_floats()
	{
		m_dynamic_difficulty_floats.Clear();
	}

	/// <summary>
	/// A travelling object is not hit: its collider is off until it arrives.
	/// </summary>
	protected virtual void on_start_traveling()
	{
		if (m_collider != null)
		{
			m_collider.enabled = false;
		}
	}

	protected virtual void on_stop_traveling()
	{
		if (m_collider != null)
		{
			m_collider.enabled = true;
		}
	}

	private void apply_common_data(WorldObjectSaveDataCommon data)
	{
		m_vitality = data.VitalityVariant;
		m_visual_variant = data.VisualVariant;
		m_flipped = data.Flipped;

		if (m_visual_transform != null)
		{
			Vector3 scale = m_visual_transform.localScale;
			scale.x = Mathf.Abs(scale.x) * (m_flipped ? -1f : 1f);
			m_visual_transform.localScale = scale;
		}
	}

	private void apply_loot_data(WorldObjectSaveDataLoot data)
	{
		if (data != null && data.IsValid)
		{
			get_or_add_component<LootTableEntryData>().apply_data(data);
		}
	}

	private T get_or_add_component<T>() where T : Component
	{
		T component = GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	private void return_to_pool()
	{
		if (m_resource_id > 0)
		{
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
		}
	}

	private void release_cells()
	{
		if (m_cells != null)
		{
			foreach (Cell cell in m_cells)
			{
				if (cell == null)
				{
					continue;
				}

				if (cell.WorldObject == this)
				{
					cell.WorldObject = null;
				}

				if (cell.PendingWorldObject == this)
				{
					cell.PendingWorldObject = null;
				}
			}
		}

		m_cells = null;
		m_cell_count = 0;
	}

	private void set_cells_pending(bool pending)
	{
		if (m_cells == null)
		{
			return;
		}

		foreach (Cell cell in m_cells)
		{
			if (cell == null)
			{
				continue;
			}

			if (pending && cell.WorldObject == this)
			{
				cell.WorldObject = null;
				cell.PendingWorldObject = this;
			}
			else if (!pending && cell.PendingWorldObject == this)
			{
				cell.PendingWorldObject = null;
				cell.WorldObject = this;
			}
		}
	}

	/// <summary>
	/// The look of the object in the current kingdom; without one the default effects are used.
	/// </summary>
	private void setup_visual_definition()
	{
		KingdomDefinition kingdom = MonoBehaviourSingleton<KingdomManager>.Instance.CurrentKingdom;
		m_visual_definition = kingdom != null ? kingdom.get_visual_definition(WorldObjectType, m_footprint, m_vitality) : null;

		if (m_visual_definition != null)
		{
			m_visual_definition.assign_effects(m_visual_variant, ref m_visual_effect_impact, ref m_visual_effect_murder, ref m_sound_impact, ref m_sound_murder);
		}
		else
		{
			m_visual_effect_impact = VisualEffectImpactType.Default;
			m_visual_effect_murder = VisualEffectMurderType.Default;
			m_sound_impact = SoundType.ImpactDefault;
			m_sound_murder = SoundType.MurderDefault;
		}
	}

	/// <summary>
	/// Attaches the visual for the current hit points, unless it is the one shown for previous_hp
	/// (-1: none shown yet).
	/// </summary>
	private void refresh_visual(int previous_hp)
	{
		if (m_visual_definition == null || m_visual_transform == null)
		{
			return;
		}

		if (previous_hp >= 0 && m_visual_definition.are_variant_mappings_equal(previous_hp, CurrentHP, m_visual_variant))
		{
			return;
		}

		GameObject visual = m_visual_definition.attach_prefab(CurrentHP, m_visual_variant, m_visual_transform);

		if (visual != null)
		{
			m_mesh_animated = visual.GetComponentInChildren<MeshAnimated>(true);
		}
	}

	/// <summary>
	/// Whatever takes the object out of play (murder, swap, the level going) frees its cells and
	/// the difficulty values it registered.
	/// </summary>
	protected virtual void OnDisable()
	{
		release_cells();
		IsTraveling = false;

		foreach (DynamicDifficultyFloat dynamic_float in m_dynamic_difficulty_floats)
		{
			if (dynamic_float != null)
			{
				dynamic_float.reset(this);
			}
		}
	}

	private void Awake()
	{
		m_transform = transform;
		m_collider = GetComponent<Collider2D>();
		m_mesh_animated = GetComponentInChildren<MeshAnimated>(true);
	}
}
