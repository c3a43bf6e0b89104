/*
 * Objective completed when spawned vulnerable world objects are all destroyed. setup takes the
 * current count as the total and listens for kills and spawns. Spawns other than invulnerable ones
 * raise the total, and kills mark the objective dirty for a recheck. Progress is (total −
 * remaining) / total, so a total of 8 with 2 remaining gives 0.75.
 */
using System;

public class ObjectiveDestroyAll : ObjectiveBase {
	public int TotalTargetCount { get; private set; }
	public override float Progress {
		get {
			int num_targets_remaining = WorldObjectManager.Instance.get_spawned_object_count(Vitality.One);
			// A total of zero counts as complete and avoids dividing by zero.
			return TotalTargetCount > 0 ? (float)(TotalTargetCount - num_targets_remaining) / (float)TotalTargetCount : 1;
		}
	}

	public override void setup() {
		TotalTargetCount = WorldObjectManager.Instance.get_spawned_object_count(Vitality.One);
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event += on_world_object_spawned_complete_listener;
	}

	public override void debug_complete() {
		WorldObjectManager.Instance.doom_all_world_objects(DamageType.Impact);
	}

	protected override void remove_listeners() {
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event -= on_world_object_spawned_complete_listener;
	}

	void on_world_object_murder_complete_listener(DamageEventData damage_event_data) {
		var world_object = damage_event_data.Victim as WorldObjectBase;
		set_dirty(world_object);
	}

	void on_world_object_spawned_complete_listener(WorldObjectBase world_object) {
		// Invulnerable spawns cannot be destroyed, so they are kept out of the total.
		if (world_object.Vitality == Vitality.Invulnerable) { return; }

		TotalTargetCount++;
	}
}
