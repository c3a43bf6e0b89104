/*
 * Base for level objectives that batches progress checks. Subclass listeners call set_dirty, which
 * schedules check_for_completion through GameHelper.wait_to_call only once while m_dirty is set.
 * The check compares Progress with the last value seen and raises the progress-change event on a
 * change. When progress reaches 1, it removes listeners and raises the completion event.
 */
using UnityEngine;
using System;

public abstract class ObjectiveBase : MonoBehaviour {
	private float m_previous_progress;
	private bool m_dirty;

	public WorldObjectBase DirtyInstigator { get; private set; }
	public abstract float Progress { get; }

	public static event Action<ObjectiveBase> on_objective_progress_change_event;
	public static event Action<ObjectiveBase> on_objective_completed_event;

	public abstract void setup();

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public abstract void debug_complete();

	protected void check_for_completion() {
		m_dirty = false;
		float progress = Progress;

		// Once the stored progress has reached 1, later checks return at once, so completion fires
		// a single time. The comparison is exact, so for example 3 of 3 targets gives exactly 1.
		if (m_previous_progress == 1 || m_previous_progress == progress) { return; }
		m_previous_progress = progress;

		if (progress == 1) { finalize(); }
		else if (on_objective_progress_change_event != null) { on_objective_progress_change_event(this); }
	}

	protected void set_dirty(WorldObjectBase world_object) {
		// Updated on every call, so by the time the check runs it names the last object that
		// triggered it.
		DirtyInstigator = world_object;

		// Further calls before the check runs do not schedule extra checks.
		if (m_dirty == true) { return; }
		m_dirty = true;

		GameHelper.wait_to_call(this, check_for_completion);
	}

	void finalize() {
		remove_listeners();
		if (on_objective_completed_event != null) { on_objective_completed_event(this); }
	}

	void OnDestroy() {
		remove_listeners();
	}

	protected abstract void remove_listeners();
}
