/*
 * Saves a projectile launcher's settings: projectile type, count, multi-projectile angle,
 * direction, targeting, homing, target types and cells, and three DynamicDifficultyFloat values.
 * One constructor reads a live launcher and marks the record valid; the other copies a saved
 * record, including its IsValid flag. Both wrap the floats in fresh DynamicDifficultyFloat objects
 * but assign the two target lists by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class WorldObjectSaveDataProjectile
{
	[SerializeField]
	private ProjectileType					m_projectile_type				= ProjectileType.Invalid;

	[SerializeField]
	private int								m_num_projectiles				= 1;

	[SerializeField]
	private float							m_multi_projectile_angle		= 0.0f;

	[SerializeField]
	private ProjectileDirection				m_direction						= ProjectileDirection.Invalid;

	[SerializeField]
	private ProjectileTargetType			m_projectile_target_type		= ProjectileTargetType.Invalid;

	[SerializeField]
	private ProjectileHomingType			m_homing_type					= ProjectileHomingType.Invalid;

	[SerializeField]
	private List<WorldObjectType>			m_target_world_object_types		= null;

	[SerializeField]
	private List<IntVector2>				m_target_cells					= null;

	[SerializeField]
	private DynamicDifficultyFloat			m_launch_delay					= null;

	[SerializeField]
	private DynamicDifficultyFloat			m_projectile_speed				= null;
	
	[SerializeField]
	private DynamicDifficultyFloat			m_status_effect_duration		= null;

	/// <summary>
	/// Set only by the constructors; false marks a record never filled from a launcher or from a
	/// valid copy.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private bool							m_is_valid						= false;



	public WorldObjectSaveDataProjectile( WorldObjectSaveDataProjectile save_data )
	{
		m_projectile_type			= save_data.ProjectileType;
		m_num_projectiles			= save_data.NumProjectiles;
		m_multi_projectile_angle	= save_data.MultiProjectileAngle;
		m_direction					= save_data.ProjectileDirection;
		m_projectile_target_type	= save_data.ProjectileTargetType;
		m_homing_type				= save_data.ProjectileHomingType;

		// The copy shares the source's list instances, so adding to or removing from
		// TargetWorldObjectTypes or TargetCells on either record changes both.
		m_target_world_object_types = save_data.TargetWorldObjectTypes;

		m_target_cells				= save_data.TargetCells;

		// Each value is passed to a new DynamicDifficultyFloat, so this record never holds the
		// source's DynamicDifficultyFloat instance itself.
		m_launch_delay				= new DynamicDifficultyFloat( save_data.LaunchDelay );
		m_projectile_speed			= new DynamicDifficultyFloat( save_data.ProjectileSpeed );
		m_status_effect_duration	= new DynamicDifficultyFloat( save_data.StatusEffectDuration );

		m_is_valid					= save_data.IsValid;
	}

	public WorldObjectSaveDataProjectile( ProjectileLauncherData projectile_launcher_data )
	{
		m_projectile_type			= projectile_launcher_data.ProjectileType;
		m_num_projectiles			= projectile_launcher_data.NumProjectiles;
		m_multi_projectile_angle	= projectile_launcher_data.MultiProjectileAngle;
		m_direction					= projectile_launcher_data.ProjectileDirection;
		m_projectile_target_type	= projectile_launcher_data.ProjectileTargetType;
		m_homing_type				= projectile_launcher_data.ProjectileHomingType;

		m_target_world_object_types = projectile_launcher_data.TargetWorldObjectTypes;

		m_target_cells				= projectile_launcher_data.TargetCells;

		m_launch_delay				= new DynamicDifficultyFloat( projectile_launcher_data.LaunchDelay );
		m_projectile_speed			= new DynamicDifficultyFloat( projectile_launcher_data.ProjectileSpeed );
		m_status_effect_duration	= new DynamicDifficultyFloat( projectile_launcher_data.StatusEffectDuration );

		// A record built from a live launcher is always valid, even when the launcher's enum
		// values are Invalid.
		m_is_valid					= true;
	}



	public ProjectileType ProjectileType
	{
		get { return m_projectile_type; }
	}
	
	public int NumProjectiles
	{
		get { return m_num_projectiles; }
	}
	
	public float MultiProjectileAngle
	{
		get { return m_multi_projectile_angle; }
	}
	
	public ProjectileDirection ProjectileDirection
	{
		get { return m_direction; }
	}
	
	public ProjectileTargetType ProjectileTargetType
	{
		get { return m_projectile_target_type; }
	}
	
	public ProjectileHomingType ProjectileHomingType
	{
		get { return m_homing_type; }
	}


	/// <summary>
	/// Returns the stored list itself, not a copy; callers that modify it also modify any record
	/// sharing it.
	/// </summary>
	public List<WorldObjectType> TargetWorldObjectTypes
	{
		get { return m_target_world_object_types; }
	}

	public List<IntVector2> TargetCells
	{
		get { return m_target_cells; }
	}

	public DynamicDifficultyFloat LaunchDelay
	{
		get { return m_launch_delay; }
	}
	
	public DynamicDifficultyFloat ProjectileSpeed
	{
		get { return m_projectile_speed; }
	}
	
	public DynamicDifficultyFloat StatusEffectDuration
	{
		get { return m_status_effect_duration; }
	}



	public bool IsValid
	{
		get { return m_is_valid; }
	}
}
