using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns minions for an owner (a boss) that fly from a point (where the owner was hit) to their
/// cells before they join in. The owner advances the flights from its FixedUpdate, so they stop
/// while the world is paused.
/// </summary>
[Serializable]
public class WorldObjectTravelerSpawner
{
	private class Traveler
	{
		public WorldObjectBase WorldObject { get; set; }
		public Vector3 Start { get; set; }
		public Vector3 End { get; set; }
		public float Time { get; set; }
	}

	[SerializeField]
	private float m_travel_duration = 0.5f;

	private readonly List<Traveler> m_travelers = new List<Traveler>();

	public void init()
	{
		m_travelers.Clear();
	}

	public void reset()
	{
		m_travelers.Clear();
	}

	/// <summary>
	/// Spawns the minion at its spawn cell and sends it there from start.
	/// </summary>
	public void spawn_minion(WorldObjectSaveDataSpawnable data, Vector3 start)
	{
		WorldObjectBase minion = MonoBehaviourSingleton<WorldObjectManager>.Instance.spawn_world_object(data);

		if (minion == null)
		{
			return;
		}

		Vector3 end = minion.Position;
		minion.start_traveling();
		minion.transform.position = start;
		m_travelers.Add(new Traveler() { WorldObject = minion, Start = start, End = end });
	}

	/// <summary>
	/// Moves every flying minion on by delta_time; one that arrives lands on its cells.
	/// </summary>
	public void update_traveling_list(float delta_time)
	{
		foreach (Traveler traveler in m_travelers.ToArray())
		{
			if (traveler.WorldObject == null || traveler.WorldObject.IsMurdered)
			{
				m_travelers.Remove(traveler);
				continue;
			}

			traveler.Time += delta_time;
			float t = m_travel_duration > 0f ? traveler.Time / m_travel_duration : 1f;
			traveler.WorldObject.transform.position = Vector3.Lerp(traveler.Start, traveler.End, t);

			if (t >= 1f)
			{
				m_travelers.Remove(traveler);
				traveler.WorldObject.stop_traveling();
			}
		}
	}

	/// <summary>
	/// The minions still in the air die with their owner.
	/// </summary>
	public void murder_all_traveling_minions(WorldObjectBase owner)
	{
		foreach (Traveler traveler in m_travelers.ToArray())
		{
			if (traveler.WorldObject == null)
			{
				continue;
			}

			DamageEventData damage_event_data = new DamageEventData()
			{
				Culprit = owner,
				DamageType = DamageType.FriendlyFire,
				Amount = traveler.WorldObject.CurrentHP
			};

			traveler.WorldObject.apply_damage(damage_event_data);
		}

		m_travelers.Clear();
	}
}
