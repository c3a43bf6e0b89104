using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers of this game on top of GameHelper: calls that wait out a paused world, nearest-object
/// searches, screen positions and the daily check-in date.
/// </summary>
public static class GameHelperBoA {
	/// <summary>
	/// Calls the action once the delay has run on the owner's clock, counting only time in which the
	/// world is not paused; a call that comes due while the world is paused waits for the unpause.
	/// </summary>
	public static void wait_while_paused(MonoBehaviour owner, Action action, float delay = 0f, bool scaled_time = true) {
		if (owner == null || action == null) { return; }
		owner.StartCoroutine(wait_while_paused_coroutine(action, delay, scaled_time));
	}

	static IEnumerator wait_while_paused_coroutine(Action action, float delay, bool scaled_time) {
		float remaining = delay;
		do {
			yield return null;
			if (!Main.IsWorldPaused) { remaining -= scaled_time ? Time.deltaTime : Time.unscaledDeltaTime; }
		} while (remaining > 0f || Main.IsWorldPaused);
		action();
	}

	/// <summary>
	/// The object nearest to the origin in the plane within max_distance, or with searching_for_max the
	/// farthest one within it; null when none qualifies. Destroyed entries are skipped.
	/// </summary>
	public static T calculate_closest<T>(Vector3 origin, IList<T> objects, float max_distance = float.MaxValue, bool searching_for_max = false) where T : Component {
		T best = null;
		float best_distance = 0f;
		for (int i = 0; i < objects.Count; ++i) {
			T candidate = objects[i];
			if (candidate == null) { continue; }
			float distance = Vector2.Distance(origin, candidate.transform.position);
			if (distance > max_distance) { continue; }
			bool better = searching_for_max ? distance > best_distance : distance < best_distance;
			if (best == null || better) {
				best = candidate;
				best_distance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Where the transform's position plus the offset appears on the screen of the main camera, in pixels
	/// from the lower left: the orthographic view is orthographicSize high on each side of the camera.
	/// </summary>
	public static Vector2 screen_position(Transform transform, Vector3 offset) {
		Camera camera = Camera.main;
		Vector3 world = transform.position + offset;
		Vector3 center = camera.transform.position;
		float half_height = camera.orthographicSize;
		float half_width = half_height * camera.pixelWidth / camera.pixelHeight;
		return new Vector2(
			((world.x - center.x) / half_width + 1f) * 0.5f * camera.pixelWidth,
			((world.y - center.y) / half_height + 1f) * 0.5f * camera.pixelHeight);
	}

	/// <summary>The day a moment belongs to for daily check-ins: its calendar date at midnight, same kind.</summary>
	public static DateTime convert_to_check_in_date(DateTime date) {
		return date.Date;
	}
}
