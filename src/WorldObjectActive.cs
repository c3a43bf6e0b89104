/*
 * Runs the subclass's on_activate hook first, then raises a static event shared by all such
 * objects, if anyone subscribed.
 */
using UnityEngine;
using System;

public abstract class WorldObjectActive : WorldObjectBase
{
	public static event Action<WorldObjectActive> on_world_object_activated_event;

	public void activate()
	{
		on_activate();

		if ( on_world_object_activated_event != null )
		{
			on_world_object_activated_event( this );
		}
	}

	protected abstract void on_activate();
}
