/*
 * Captures a world object's full saved state: the common fields from the base class plus optional
 * sections. Each section is filled only when the object has the matching component or runtime
 * type; otherwise it stays null or at its Invalid default. The second constructor builds a record
 * from a spawner's spawnable entry and carries over just its enemy, loot and projectile sections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class WorldObjectSaveData : WorldObjectSaveDataCommon
{
	[SerializeField]
	private WorldObjectSaveDataDynamicDifficulty	m_dynamic_difficulty_data					= null;

	[SerializeField]
	private WorldObjectSaveDataEnemy				m_enemy_data								= null;

	[SerializeField]
	private WorldObjectSaveDataLoot					m_loot_data									= null;

	[SerializeField]
	private WorldObjectSaveDataProjectile			m_projectile_data							= null;

	[SerializeField]
	private List<WorldObjectSaveDataCommon>			m_targets									= null;

	[SerializeField]
	private List<WorldObjectSaveDataSpawnable>		m_spawnable_data							= null;

	[SerializeField]
	private WorldObjectSpawner.SpawnType			m_spawner_mode								= WorldObjectSpawner.SpawnType.Invalid;

	[SerializeField]
	private WorldObjectDirection					m_anisotropic_direction;

	[SerializeField]
	private float									m_duration									= 0.0f;

	[SerializeField]
	private PlayerResourceType						m_power_up_type								= PlayerResourceType.PowerUpInvalid;

	[SerializeField]
	private VisualEffectMiscellaneousType			m_visual_effect_misc						= VisualEffectMiscellaneousType.Invalid;




	public WorldObjectSaveData( WorldObjectBase world_object )
		: base( world_object )
	{
		// Dynamic difficulty data is recorded only for 1x1 objects, even if a larger object
		// carries a table entry component.
		if ( world_object.Footprint == Footprint._1x1 )
		{
			DynamicWorldObjectTableEntryData table_entry_data = world_object.GetComponent<DynamicWorldObjectTableEntryData>();
			if ( table_entry_data != null )
			{
				m_dynamic_difficulty_data = new WorldObjectSaveDataDynamicDifficulty( table_entry_data );
			}
		}

		WorldObjectEnemy enemy = world_object as WorldObjectEnemy;

		if ( enemy != null )
		{
			m_enemy_data = new WorldObjectSaveDataEnemy( enemy );
		}

		// Uses the resolved Vitality, so a VariantA or VariantB object is tested against the value
		// ABVariables gives it, while the base class stores the unresolved variant.
		if ( world_object.Vitality != Vitality.Invulnerable )
		{
			LootTableEntryData loot_data = world_object.GetComponent<LootTableEntryData>();

			if ( loot_data != null )
			{
				m_loot_data = new WorldObjectSaveDataLoot( loot_data );
			}
		}

		ProjectileLauncherData projectile_data = world_object.GetComponent<ProjectileLauncherData>();

		if ( projectile_data != null )
		{
			m_projectile_data = new WorldObjectSaveDataProjectile( projectile_data );
		}

		WorldObjectSwitch _switch = world_object as WorldObjectSwitch;

		if ( _switch != null )
		{
			m_targets = _switch.generate_targets_save_data();
		}

		// Each spawner entry goes through the spawnable copy constructor, so the list holds new
		// entry objects rather than the spawner's own.
		IWorldObjectSpawner spawner = world_object as IWorldObjectSpawner;

		if ( spawner != null )
		{
			if ( m_spawnable_data == null )
			{
				m_spawnable_data = new List<WorldObjectSaveDataSpawnable>();
			}

			m_spawnable_data.Clear();

			foreach ( WorldObjectSaveDataSpawnable data in spawner.SpawnableData )
			{
				WorldObjectSaveDataSpawnable save_data = new WorldObjectSaveDataSpawnable( data );

				m_spawnable_data.Add( save_data );
			}
		}

		WorldObjectSpawner world_object_spawner = world_object as WorldObjectSpawner;
		if ( world_object_spawner != null )
		{
			m_spawner_mode = world_object_spawner.Mode;
		}

		WorldObjectAnisotropic anisotropic = world_object as WorldObjectAnisotropic;

		if ( anisotropic != null )
		{
			m_anisotropic_direction = anisotropic.AnisotropicDirection;
		}

		WorldObjectElemental elemental = world_object as WorldObjectElemental;
		if ( elemental != null )
		{
			m_power_up_type = elemental.PowerUpType;
		}

		WorldObjectFogger fogger = world_object as WorldObjectFogger;
		if ( fogger != null )
		{
			m_duration				= fogger.Duration;
			m_visual_effect_misc	= fogger.VisualEffect;
		}

		// Runs after the anisotropic check, so an object that is both kinds saves the air jet
		// Direction.
		WorldObjectAirJet air_jet = world_object as WorldObjectAirJet;
		if ( air_jet != null )
		{
			m_anisotropic_direction = air_jet.Direction;
		}
	}

	/// <summary>
	/// The enemy, loot and projectile objects are shared with the spawnable entry, not copied;
	/// every other section keeps its default.
	/// </summary>
	public WorldObjectSaveData( WorldObjectSaveDataSpawnable data )
		: base( data )
	{
		m_enemy_data				= data.EnemyData;
		m_loot_data					= data.LootData;
		m_projectile_data			= data.ProjectileData;
	}



	public WorldObjectSaveDataDynamicDifficulty DynamicDifficultyData
	{
		get { return m_dynamic_difficulty_data; }
	}

	public WorldObjectSaveDataEnemy EnemyData
	{
		get { return m_enemy_data; }
	}

	public WorldObjectSaveDataLoot LootData
	{
		get { return m_loot_data; }
	}

	public WorldObjectSaveDataProjectile ProjectileData
	{
		get { return m_projectile_data; }
	}

	public List<WorldObjectSaveDataCommon> Targets
	{
		get { return m_targets; }
	}

	public List<WorldObjectSaveDataSpawnable> SpawnableData
	{
		get { return m_spawnable_data; }
	}

	public WorldObjectSpawner.SpawnType SpawnerMode
	{
		get { return m_spawner_mode; }
	}

	public WorldObjectDirection Direction
	{
		get { return m_anisotropic_direction; }
	}

	public float Duration
	{
		get { return m_duration; }
	}

	public VisualEffectMiscellaneousType VisualEffectMisc
	{
		// Any stored value ordered below Invalid in the enum reads as Invalid; Invalid and every
		// value after it pass through unchanged.
		get { return ( m_visual_effect_misc >= VisualEffectMiscellaneousType.Invalid ) ? m_visual_effect_misc : VisualEffectMiscellaneousType.Invalid; }
	}

	public PlayerResourceType PowerUpType
	{
		// Compares underlying integers; any value below PowerUpRedAttackUp is reported as
		// PlayerResourceType.Invalid instead of itself.
		get { return ( (int)m_power_up_type >= (int)PlayerResourceType.PowerUpRedAttackUp ) ? m_power_up_type : PlayerResourceType.Invalid; }
	}
}
