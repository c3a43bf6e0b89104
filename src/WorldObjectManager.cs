using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the world objects of the current level: loads the ones a level prefab holds, spawns and
/// swaps objects from save data, dooms them, and answers which ones are alive. The prefab of each
/// kind of object is looked up by type and footprint; enemies get the AI of the matching
/// WorldObjectAIDefinition among this object's children.
/// </summary>
public class WorldObjectManager : MonoBehaviourSingleton<WorldObjectManager>
{
	/// <summary>
	/// Raised when a level's objects are loaded, with (a copy of) the list of them.
	/// </summary>
	public static event Action<List<WorldObjectBase>> on_objects_loaded_event;

	[Serializable]
	private class WorldObjectResource
	{
		[SerializeField]
		private WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		[SerializeField]
		private Footprint m_footprint = Footprint.Invalid;
		[SerializeField]
		private ResourceID m_resource_id;

		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
		public Footprint Footprint { get { return m_footprint; } }
		public ResourceID ResourceID { get { return m_resource_id; } }
	}

	[SerializeField]
	private List<WorldObjectResource> m_resources = new List<WorldObjectResource>();
	/// <summary>
	/// Seconds between a doom and the murder, so chain reactions go off one after another.
	/// </summary>
	[SerializeField]
	private float m_doom_delay = 0.1f;
	/// <summary>
	/// Seconds a swap during play takes before the new object is there.
	/// </summary>
	[SerializeField]
	private float m_swap_duration = 0.25f;

	private readonly List<WorldObjectBase> m_world_objects = new List<WorldObjectBase>();
	private readonly List<WorldObjectBase> m_doomed = new List<WorldObjectBase>();
	private WorldObjectAIDefinition[] m_ai_definitions = new WorldObjectAIDefinition[0];
	private LevelBase m_level;

	/// <summary>
	/// Swaps started during play that have not put their new object in place yet.
	/// </summary>
	public int NumObjectsSwapping { get; private set; }

	/// <summary>
	/// Takes the world objects under the level (the active ones) into play: puts each on the cell
	/// under it, runs its own state through its save data (rolling its loot, reading its AI and
	/// launcher settings), spawns it, and then tells the listeners.
	/// </summary>
	public void load_world_objects(LevelBase level)
	{
		m_level = level;
		m_world_objects.Clear();
		m_doomed.Clear();
		NumObjectsSwapping = 0;

		WorldObjectBase[] world_objects = level.GetComponentsInChildren<WorldObjectBase>();

		// Every object is on the grid before any data is read, so links between them resolve.
		foreach (WorldObjectBase world_object in world_objects)
		{
			world_object.place(LevelCells.get_cell(world_object.Position));
		}

		foreach (WorldObjectBase world_object in world_objects)
		{
			world_object.apply_data(new WorldObjectSaveData(world_object));
		}

		foreach (WorldObjectBase world_object in world_objects)
		{
			add_to_play(world_object);
		}

		if (on_objects_loaded_event != null)
		{
			on_objects_loaded_event(new List<WorldObjectBase>(m_world_objects));
		}
	}

	/// <summary>
	/// The prefab of that kind of object in that footprint; null when there is none.
	/// </summary>
	public ResourceID fetch_resource_id(WorldObjectType world_object_type, Footprint footprint)
	{
		WorldObjectResource resource = m_resources.Find(x => x.WorldObjectType == world_object_type && x.Footprint == footprint && x.ResourceID != null && x.ResourceID.IsValid);
		return resource != null ? resource.ResourceID : null;
	}

	/// <summary>
	/// The prefabs of that kind of object by footprint.
	/// </summary>
	public Dictionary<Footprint, ResourceID> fetch_resource_ids(WorldObjectType world_object_type)
	{
		Dictionary<Footprint, ResourceID> resource_ids = new Dictionary<Footprint, ResourceID>();

		foreach (WorldObjectResource resource in m_resources)
		{
			if (resource.WorldObjectType == world_object_type && resource.ResourceID != null && resource.ResourceID.IsValid)
			{
				resource_ids[resource.Footprint] = resource.ResourceID;
			}
		}

		return resource_ids;
	}

	/// <summary>
	/// Makes the object the entry describes at its spawn cell (SpawnColumn, SpawnRow); null when
	/// there is no prefab for it or the cell is off the grid.
	/// </summary>
	public WorldObjectBase spawn_world_object(WorldObjectSaveDataSpawnable data)
	{
		ResourceID resource_id = data.ResourceID.IsValid ? data.ResourceID : fetch_resource_id(data.WorldObjectType, data.Footprint);
		WorldObjectBase world_object = create(resource_id, LevelCells.get_cell(new IntVector2(data.SpawnColumn, data.SpawnRow)));

		if (world_object == null)
		{
			return null;
		}

		world_object.apply_data(data);
		add_to_play(world_object);
		return world_object;
	}

	/// <summary>
	/// Puts an object of another type (and vitality) in the place of world_object, keeping its
	/// cell, look, loot and dynamic difficulty table. Immediately, or during play after
	/// m_swap_duration (counted in NumObjectsSwapping); a murder in between calls it off.
	/// </summary>
	public void swap(WorldObjectBase world_object, WorldObjectType world_object_type, Vitality vitality = Vitality.One, bool immediate = false)
	{
		if (world_object == null || world_object.IsMurdered)
		{
			return;
		}

		if (immediate)
		{
			replace(world_object, world_object_type, vitality);
			return;
		}

		++NumObjectsSwapping;

		GameHelperBoA.wait_while_paused(this, delegate ()
		{
			--NumObjectsSwapping;

			if (world_object != null && !world_object.IsMurdered && m_world_objects.Contains(world_object))
			{
				replace(world_object, world_object_type, vitality);
			}
		}, m_swap_duration);
	}

	/// <summary>
	/// Murders the object after m_doom_delay, whatever its hit points; dooming it again meanwhile
	/// does nothing.
	/// </summary>
	public void doom_world_object(WorldObjectBase world_object, DamageType damage_type)
	{
		if (world_object == null || world_object.IsMurdered || m_doomed.Contains(world_object))
		{
			return;
		}

		m_doomed.Add(world_object);

		GameHelperBoA.wait_while_paused(this, delegate ()
		{
			m_doomed.Remove(world_object);

			if (world_object != null)
			{
				world_object.doom(damage_type, this);
			}
		}, m_doom_delay);
	}

	/// <summary>
	/// Dooms every object of the level, invulnerable ones too.
	/// </summary>
	public void doom_all_world_objects(DamageType damage_type)
	{
		foreach (WorldObjectBase world_object in get_world_objects(x => true))
		{
			doom_world_object(world_object, damage_type);
		}
	}

	/// <summary>
	/// The objects alive with at least that vitality: One counts the ones that can be destroyed,
	/// Invulnerable counts all.
	/// </summary>
	public int get_spawned_object_count(Vitality vitality)
	{
		return get_world_objects(x => x.Vitality >= vitality).Count;
	}

	public List<WorldObjectBase> get_world_objects(WorldObjectType world_object_type)
	{
		return get_world_objects(x => x.WorldObjectType == world_object_type);
	}

	public List<WorldObjectBase> get_world_objects(Predicate<WorldObjectBase> match)
	{
		remove_dead();
		return m_world_objects.FindAll(match);
	}

	public List<WorldObjectBase> get_bosses()
	{
		return get_world_objects(x => x.IsBoss);
	}

	/// <summary>
	/// The live object of that type nearest to position; null when there is none.
	/// </summary>
	public WorldObjectBase get_closest_object(Vector3 position, WorldObjectType world_object_type)
	{
		return GameHelperBoA.calculate_closest(position, get_world_objects(world_object_type));
	}

	/// <summary>
	/// The live object the save data describes (same type on the same root cell); null when none.
	/// </summary>
	public WorldObjectBase get_world_object(WorldObjectSaveDataCommon data)
	{
		remove_dead();
		return m_world_objects.Find(x => x.is_matching_data(data));
	}

	private void replace(WorldObjectBase world_object, WorldObjectType world_object_type, Vitality vitality)
	{
		ResourceID resource_id = fetch_resource_id(world_object_type, world_object.Footprint);
		Cell root_cell = world_object.RootCell;

		if (resource_id == null || root_cell == null)
		{
			return;
		}

		WorldObjectSaveData data = new WorldObjectSaveData(world_object);
		data.change_world_object_type(resource_id, world_object_type, vitality);

		m_world_objects.Remove(world_object);
		world_object.recycle();

		WorldObjectBase new_world_object = create(data.ResourceID, root_cell);

		if (new_world_object == null)
		{
			return;
		}

		new_world_object.apply_data(data);
		add_to_play(new_world_object);
	}

	/// <summary>
	/// An object of the prefab on the grid from root_cell on, under the level; null when either is
	/// missing.
	/// </summary>
	private WorldObjectBase create(ResourceID resource_id, Cell root_cell)
	{
		if (resource_id == null || !resource_id.IsValid || root_cell == null)
		{
			return null;
		}

		Transform parent = m_level != null ? m_level.transform : transform;
		WorldObjectBase world_object = MonoBehaviourSingleton<ResourceManager>.Instance.create<WorldObjectBase>(resource_id, parent);

		if (world_object == null)
		{
			return null;
		}

		world_object.transform.position = root_cell.Position;
		world_object.gameObject.SetActive(true);
		world_object.place(root_cell);
		return world_object;
	}

	private void add_to_play(WorldObjectBase world_object)
	{
		WorldObjectEnemy enemy = world_object as WorldObjectEnemy;

		if (enemy != null)
		{
			enemy.assign_ai_definition(Array.Find(m_ai_definitions, x => x.WorldObjectType == enemy.WorldObjectType && x.Footprint == enemy.Footprint && x.Vitality == enemy.Vitality));
		}

		m_world_objects.Add(world_object);
		world_object.spawn();
	}

	private void remove_dead()
	{
		m_world_objects.RemoveAll(x => x == null || x.IsMurdered);
	}

	private void Awake()
	{
		MonoBehaviourSingleton<WorldObjectManager>.Instance = this;
		m_ai_definitions = GetComponentsInChildren<WorldObjectAIDefinition>(true);
	}
}
