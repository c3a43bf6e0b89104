using UnityEngine;

/// <summary>
/// Prefab helpers on GameObject.
/// </summary>
public static class GameObjectExtensions {
	/// <summary>
	/// Returns the live T in the scene when there is one; else makes a copy of this prefab and returns
	/// its T (null when the prefab's root has none).
	/// </summary>
	public static T instantiate_singleton<T>(this GameObject prefab) where T : MonoBehaviour {
		T existing = Object.FindObjectOfType<T>();
		if (existing != null) { return existing; }

		GameObject copy = Object.Instantiate(prefab);
		copy.name = prefab.name;
		return copy.GetComponent<T>();
	}
}
