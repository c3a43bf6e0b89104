using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Small helpers the game's scripts share: delayed calls, object and hierarchy handling, list access.
/// </summary>
public static class GameHelper {
	#region Delayed calls
	/// <summary>
	/// Calls the action on the owner's clock: after the delay in seconds, or on the next frame when the
	/// delay is zero. Scaled time follows Time.timeScale; unscaled time (for UI tweens and music) does not.
	/// The call is dropped when the owner is disabled or destroyed first, as its coroutines are.
	/// </summary>
	public static void wait_to_call(MonoBehaviour owner, Action action, float delay = 0f, bool scaled_time = true) {
		if (owner == null || action == null) { return; }
		owner.StartCoroutine(wait_to_call_coroutine(action, delay, scaled_time));
	}

	static IEnumerator wait_to_call_coroutine(Action action, float delay, bool scaled_time) {
		if (delay <= 0f) { yield return null; }
		else if (scaled_time) { yield return new WaitForSeconds(delay); }
		else { yield return new WaitForSecondsRealtime(delay); }
		action();
	}

	/// <summary>Moves the transform from one position to another over the duration, ending exactly on the target.</summary>
	public static IEnumerator lerp_position_coroutine(Transform transform, Vector3 from, Vector3 to, float duration) {
		float elapsed = 0f;
		transform.position = from;
		while (elapsed < duration) {
			yield return null;
			elapsed += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
		}
		transform.position = to;
	}
	#endregion

	#region Objects and hierarchy
	/// <summary>Destroys the object the component lives on; a missing object is ignored.</summary>
	public static void destroy_object(Component component) {
		if (component == null) { return; }
		destroy_object(component.gameObject);
	}

	/// <summary>Destroys the object (at the end of the frame while playing, at once in the editor).</summary>
	public static void destroy_object(GameObject game_object) {
		if (game_object == null) { return; }
		if (Application.isPlaying) { UnityEngine.Object.Destroy(game_object); }
		else { UnityEngine.Object.DestroyImmediate(game_object); }
	}

	/// <summary>Destroys every child object of the parent, keeping the parent.</summary>
	public static void destroy_children(Transform parent) {
		if (parent == null) { return; }
		foreach (Transform child in parent) { destroy_object(child.gameObject); }
	}

	/// <summary>Puts the transform back on its parent's origin: no offset, no rotation, unit scale.</summary>
	public static void reset_locals(Transform transform) {
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>Makes a new object of the given name under the parent, on its origin and layer, and returns its component T.</summary>
	public static T add_child<T>(Component parent, string name) where T : Component {
		GameObject child = new GameObject(name);
		add_child_to_parent(child.transform, parent.transform);
		T component = child.GetComponent<T>();
		return component != null ? component : child.AddComponent<T>();
	}

	/// <summary>
	/// Parents the child under the parent keeping its local placement; unless told otherwise the child's
	/// hierarchy takes the parent's layer.
	/// </summary>
	public static void add_child_to_parent(Transform child, Transform parent, bool use_parent_layer = true) {
		if (child == null) { return; }
		child.SetParent(parent, false);
		if (use_parent_layer && parent != null) { set_layer(child, parent.gameObject.layer); }
	}

	static void set_layer(Transform transform, int layer) {
		transform.gameObject.layer = layer;
		foreach (Transform child in transform) { set_layer(child, layer); }
	}

	/// <summary>Copies the component's object; with same_parent the copy sits beside the original with its local placement.</summary>
	public static T clone<T>(T original, bool same_parent) where T : Component {
		return UnityEngine.Object.Instantiate(original, same_parent ? original.transform.parent : null);
	}
	#endregion

	#region Components
	/// <summary>Every T on the owner and below it, ordered by object name.</summary>
	public static T[] get_sorted_component_list<T>(Component owner, bool include_inactive) where T : Component {
		return sort_by_name(owner.GetComponentsInChildren<T>(include_inactive));
	}

	/// <summary>The T on each direct child of the parent, in child order; inactive children only when asked.</summary>
	public static T[] get_components_in_direct_children<T>(Transform parent, bool include_inactive) where T : Component {
		var result = new List<T>();
		foreach (Transform child in parent) {
			if (!include_inactive && !child.gameObject.activeInHierarchy) { continue; }
			T component = child.GetComponent<T>();
			if (component != null) { result.Add(component); }
		}
		return result.ToArray();
	}

	/// <summary>The T on each direct child of the parent, ordered by object name.</summary>
	public static T[] get_sorted_components_in_direct_children<T>(Component parent, bool include_inactive = true) where T : Component {
		return sort_by_name(get_components_in_direct_children<T>(parent.transform, include_inactive));
	}

	static T[] sort_by_name<T>(T[] components) where T : Component {
		return components.OrderBy(x => x.name, StringComparer.Ordinal).ToArray();
	}
	#endregion

	#region Lists
	/// <summary>True when the index addresses an element of the list (an array counts as a list).</summary>
	public static bool is_index_valid<T>(this IList<T> list, int index) {
		return list != null && index >= 0 && index < list.Count;
	}

	/// <summary>Removes and returns the last element; default when the list is empty.</summary>
	public static T pop<T>(this List<T> list) {
		if (list.Count == 0) { return default(T); }
		T value = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return value;
	}

	/// <summary>The last element; default when the list is empty.</summary>
	public static T last<T>(this IList<T> list) {
		return list.Count == 0 ? default(T) : list[list.Count - 1];
	}

	/// <summary>The first element; default when the list is empty.</summary>
	public static T first<T>(this IList<T> list) {
		return list.Count == 0 ? default(T) : list[0];
	}

	/// <summary>An element picked at random with equal chances; default when the list is empty.</summary>
	public static T get_random_entry<T>(this IList<T> list) {
		if (list == null || list.Count == 0) { return default(T); }
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	#endregion
}
