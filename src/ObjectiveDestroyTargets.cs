/// <summary>
/// Objective over its inherited Targets that removes each one when it is killed. It then marks
/// itself dirty so progress is rechecked in the batched check.
/// </summary>
public class ObjectiveDestroyTargets : ObjectiveWorldObject {
	public override void setup() {
		base.setup();
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}

	protected override void remove_listeners() {
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
	}

	void on_world_object_murder_complete_listener(DamageEventData damage_event_data) {
		// A victim that is not a WorldObjectBase becomes null here and is passed on as such.
		var world_object = damage_event_data.Victim as WorldObjectBase;
		Targets.Remove(world_object);
		set_dirty(world_object);
	}
}
