using UnityEngine;

/// <summary>
/// A behaviour of which the game has one. Instance is the one that Awake set or that is in the scene;
/// when there is none (or it was destroyed), one is made from the prefab named after T when there is
/// one, else as a new object with T, and is kept across scene loads.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T s_instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null, so it is found or made again.
			if (s_instance == null) { s_instance = FindObjectOfType<T>(); }
			if (s_instance == null) { s_instance = create(); }
			return s_instance;
		}
		protected set { s_instance = value; }
	}

	private static T create() {
		T prefab = Resources.Load<T>(typeof(T).Name);
		T instance = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name).AddComponent<T>();
		DontDestroyOnLoad(instance.gameObject);
		return instance;
	}
}
