/*
 * Saves an enemy's AI variant and waypoint list, either from a live enemy or from another record.
 * Both constructors clear and refill this object's own list with AddRange, so the saved list is
 * never the same list object as its source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class WorldObjectSaveDataEnemy
{
	[SerializeField]
	private List<IntVector2>				m_waypoints		= new List<IntVector2>();

	[SerializeField]
	private AIVariant						m_ai_variant	= AIVariant.Invalid;



	public WorldObjectSaveDataEnemy( WorldObjectSaveDataEnemy save_data )
	{
		m_ai_variant		= save_data.AIVariant;

		m_waypoints.Clear();

		m_waypoints.AddRange( save_data.Waypoints );
	}

	public WorldObjectSaveDataEnemy( WorldObjectEnemy world_object )
	{
		m_ai_variant		= world_object.AIVariant;

		m_waypoints.Clear();

		m_waypoints.AddRange( world_object.Waypoints );
	}



	public List<IntVector2> Waypoints
	{
		get { return m_waypoints; }
	}

	public AIVariant AIVariant
	{
		get { return m_ai_variant; }
	}
}
