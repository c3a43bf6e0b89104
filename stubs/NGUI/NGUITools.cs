// Stand-in for NGUI's NGUITools: the helpers the game calls to show or hide objects, set the layer
// of a hierarchy and find a component above an object.
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if (go != null) { go.SetActive(state); }
	}

	public static void SetActive(Component c, bool state) {
		if (c != null) { c.gameObject.SetActive(state); }
	}

	public static void SetActive(Component[] list, bool state) {
		if (list == null) { return; }
		foreach (Component c in list) { SetActive(c, state); }
	}

	/// <summary>Sets the layer of the object and of everything below it.</summary>
	public static void SetLayer(GameObject go, int layer) {
		go.layer = layer;
		foreach (Transform child in go.transform) { SetLayer(child.gameObject, layer); }
	}

	/// <summary>The first T on the object or one of its parents, else null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component {
		if (go == null) { return null; }
		for (Transform t = go.transform; t != null; t = t.parent) {
			T found = t.GetComponent<T>();
			if (found != null) { return found; }
		}
		return null;
	}
}
