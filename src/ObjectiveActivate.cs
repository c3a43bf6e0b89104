/*
 * Objective over the target set inherited from ObjectiveWorldObject, where a target counts as done
 * once it is activated. setup subscribes to the static activation event after the base setup. Each
 * activation removes the object from Targets and marks the objective dirty, so progress is
 * rechecked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveActivate : ObjectiveWorldObject {
	/*===========================================================================
    PUBLIC API
    ===========================================================================*/

	public override void setup() {
		base.setup();
		// register the listeners
		WorldObjectActive.on_world_object_activated_event += on_world_object_activated_listener;
	}

	/// <summary>
	/// ObjectiveBase calls this both on completion and in OnDestroy, and unsubscribing twice with
	/// -= is harmless.
	/// </summary>
	protected override void remove_listeners() {
		// remove the listeners as 'this' is being destroyed
		WorldObjectActive.on_world_object_activated_event -= on_world_object_activated_listener;
	}

	/*===========================================================================
    PRIVATE API
    ===========================================================================*/

	//---Events---//

	void on_world_object_activated_listener(WorldObjectBase world_object) {
		// set_dirty runs even for objects that were not targets; the later check then returns
		// early if progress is unchanged.
		Targets.Remove(world_object);
		set_dirty(world_object);
	}
}
