using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes objects from the prefabs that ResourceRecords names by ResourceID, and keeps the ones given
/// back (IPoolResource) in a pool per id to hand out again. The pool leaves an object where and as it
/// is: callers deactivate it before giving it back, and activate and place it after taking it.
/// </summary>
public class ResourceManager : MonoBehaviourSingleton<ResourceManager> {
	private readonly Dictionary<int, List<GameObject>> m_pools = new Dictionary<int, List<GameObject>>();
	private bool m_unload_pending;

	/// <summary>
	/// The prefab itself (a template, not in the scene), or null when the id names none.
	/// </summary>
	public GameObject load_prefab(ResourceID resource_id) {
		string path = ResourceRecords.Instance.get_path(resource_id);
		GameObject prefab = path == null ? null : Resources.Load<GameObject>(path);
		if (prefab == null) {
			Debug.LogError(string.Format("ResourceManager: no prefab for resource id {0} (path {1}).", resource_id == null ? "null" : resource_id.ID.ToString(), path));
		}
		return prefab;
	}

	/// <summary>
	/// An object of the resource under parent: one from the pool when there is one, else a new copy
	/// of the prefab. reset_locals puts it at the parent's origin, unrotated and unscaled.
	/// </summary>
	public GameObject create(ResourceID resource_id, Transform parent = null, bool reset_locals = false) {
		GameObject instance = take_from_pool(resource_id);
		if (instance != null) {
			instance.transform.SetParent(parent, false);
		}
		else {
			instance = make(resource_id, parent);
			if (instance == null) { return null; }
		}
		if (reset_locals) { GameHelper.reset_locals(instance.transform); }
		return instance;
	}

	/// <summary>
	/// The T on the root of an object made as create does; null when there is no object or no T.
	/// </summary>
	public T create<T>(ResourceID resource_id, Transform parent = null, bool reset_locals = false) where T : Component {
		GameObject instance = create(resource_id, parent, reset_locals);
		return instance == null ? null : instance.GetComponent<T>();
	}

	/// <summary>
	/// Makes one object of the resource ahead of need and puts it, inactive, in the pool.
	/// </summary>
	public void preload<T>(ResourceID resource_id, Transform parent) where T : Component, IPoolResource {
		GameObject instance = make(resource_id, parent);
		if (instance == null) { return; }
		instance.SetActive(false);
		T resource = instance.GetComponent<T>();
		if (resource == null) {
			Destroy(instance);
			return;
		}
		return_to_pool(resource);
	}

	/// <summary>
	/// Keeps the object to hand out again for its ResourceID. Giving back one that is already in the
	/// pool does nothing.
	/// </summary>
	public void return_to_pool(IPoolResource resource) {
		Component component = resource as Component;
		if (component == null || resource_exists_in_pool(resource)) { return; }
		List<GameObject> pool;
		if (!m_pools.TryGetValue(resource.ResourceID, out pool)) {
			pool = new List<GameObject>();
			m_pools[resource.ResourceID] = pool;
		}
		pool.Add(component.gameObject);
	}

	/// <summary>
	/// True while the object waits in the pool.
	/// </summary>
	public bool resource_exists_in_pool(IPoolResource resource) {
		Component component = resource as Component;
		List<GameObject> pool;
		return component != null && m_pools.TryGetValue(resource.ResourceID, out pool) && pool.Contains(component.gameObject);
	}

	/// <summary>
	/// Unloads the assets nothing uses at the next frame, once however often it is asked for.
	/// </summary>
	public void unload_unused_assets_next_frame() {
		if (m_unload_pending) { return; }
		m_unload_pending = true;
		StartCoroutine(unload_unused_assets_coroutine());
	}

	/// <summary>
	/// Destroys every object waiting in the pools and unloads the assets nothing uses.
	/// </summary>
	public void flush() {
		foreach (List<GameObject> pool in m_pools.Values) {
			foreach (GameObject pooled in pool) {
				if (pooled != null) { Destroy(pooled); }
			}
		}
		m_pools.Clear();
		Resources.UnloadUnusedAssets();
	}

	private GameObject make(ResourceID resource_id, Transform parent) {
		GameObject prefab = load_prefab(resource_id);
		if (prefab == null) { return null; }
		GameObject instance = Instantiate(prefab, parent);
		foreach (IPoolResource resource in instance.GetComponents<IPoolResource>()) {
			resource.ResourceID = resource_id.ID;
		}
		return instance;
	}

	private GameObject take_from_pool(ResourceID resource_id) {
		List<GameObject> pool;
		if (resource_id == null || !m_pools.TryGetValue(resource_id.ID, out pool)) { return null; }
		while (pool.Count > 0) {
			GameObject pooled = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			// Pooled objects under a parent that was destroyed are gone with it.
			if (pooled != null) { return pooled; }
		}
		return null;
	}

	private IEnumerator unload_unused_assets_coroutine() {
		yield return null;
		m_unload_pending = false;
		Resources.UnloadUnusedAssets();
	}
}
