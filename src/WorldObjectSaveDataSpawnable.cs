/*
 * Describes an object a spawner can create: the common fields plus enemy, loot and projectile
 * sections and a footprint, each section deep-copied through its own copy constructor. SpawnColumn
 * and SpawnRow are auto-properties without SerializeField, so Unity does not save them and they
 * hold runtime values only.
 */
using System;
using System.Diagnostics;
using UnityEngine;


[Serializable]
public class WorldObjectSaveDataSpawnable : WorldObjectSaveDataCommon
{
	[SerializeField]
	private WorldObjectSaveDataEnemy		m_enemy_data			= null;

	[SerializeField]
	private WorldObjectSaveDataLoot			m_loot_data				= null;

	[SerializeField]
	private WorldObjectSaveDataProjectile	m_projectile_data		= null;

	[SerializeField]
	private Footprint						m_footprint				= Footprint.Invalid;



	public WorldObjectSaveDataSpawnable( WorldObjectSaveDataSpawnable data )
		: base( data )
	{
		m_footprint					= data.Footprint;
		m_enemy_data				= new WorldObjectSaveDataEnemy( data.EnemyData );
		m_loot_data					= new WorldObjectSaveDataLoot( data.LootData );
		m_projectile_data			= new WorldObjectSaveDataProjectile( data.ProjectileData );
	}

	/// <summary>
	/// Footprint is not copied here, since WorldObjectSaveData has none, so it stays Invalid and
	/// refresh_resource_id would set the id to -1.
	/// </summary>
	public WorldObjectSaveDataSpawnable( WorldObjectSaveData data )
		: base( data )
	{
		m_enemy_data				= new WorldObjectSaveDataEnemy( data.EnemyData );
		m_loot_data					= new WorldObjectSaveDataLoot( data.LootData );
		m_projectile_data			= new WorldObjectSaveDataProjectile( data.ProjectileData );
	}



	public int SpawnColumn
	{ get; set; }

	public int SpawnRow
	{ get; set; }

	public Footprint Footprint					{ get { return m_footprint; } }

	public WorldObjectSaveDataEnemy EnemyData	{ get { return m_enemy_data; } }
	public WorldObjectSaveDataLoot LootData		{ get { return m_loot_data; } }
	public WorldObjectSaveDataProjectile ProjectileData
	{
		get { return m_projectile_data; }
	}



	/// <summary>
	/// Calls are dropped from builds without UNITY_EDITOR; in the editor it fetches the id for this
	/// type and footprint, storing -1 when either is Invalid or no resource comes back.
	/// </summary>
	[Conditional( "UNITY_EDITOR" )]
	public void refresh_resource_id()
	{
		if ( WorldObjectType != WorldObjectType.Invalid && Footprint != Footprint.Invalid )
		{
			ResourceID id = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_id( WorldObjectType, Footprint );
			m_resource_id = ( id != null ) ? id.ID : -1;
		}
		else
		{
			m_resource_id = -1;
		}
	}
}
