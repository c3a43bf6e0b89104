using UnityEngine;

/// <summary>
/// An objective done when no world object of one type is left in the level: every one there at
/// setup and every one spawned later must be destroyed.
/// </summary>
public class ObjectiveDestroyType : ObjectiveBase
{
	[SerializeField]
	private WorldObjectType m_world_object_type = WorldObjectType.Brick;

	public int TotalTargetCount { get; private set; }

	public int TargetsRemaining
	{
		get { return MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(m_world_object_type).Count; }
	}

	/// <summary>
	/// The share destroyed; with no targets the objective counts as done.
	/// </summary>
	public override float Progress
	{
		get { return TotalTargetCount > 0 ? (float)(TotalTargetCount - TargetsRemaining) / TotalTargetCount : 1f; }
	}

	public override void setup()
	{
		TotalTargetCount = TargetsRemaining;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event += on_world_object_spawned_complete_listener;
	}

	public override void debug_complete()
	{
		foreach (WorldObjectBase world_object in MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(m_world_object_type))
		{
			MonoBehaviourSingleton<WorldObjectManager>.Instance.doom_world_object(world_object, DamageType.Impact);
		}
	}

	protected override void remove_listeners()
	{
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event -= on_world_object_spawned_complete_listener;
	}

	private void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		WorldObjectBase world_object = damage_event_data.Victim as WorldObjectBase;

		if (world_object != null && world_object.WorldObjectType == m_world_object_type)
		{
			set_dirty(world_object);
		}
	}

	private void on_world_object_spawned_complete_listener(WorldObjectBase world_object)
	{
		if (world_object.WorldObjectType == m_world_object_type)
		{
			TotalTargetCount++;
		}
	}
}
