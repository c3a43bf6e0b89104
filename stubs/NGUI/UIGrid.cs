// Stand-in for NGUI's UIGrid: lays its active children out in cells of cellWidth by cellHeight, left
// to right and then downwards, maxPerLine to a row (0: one row); in child order, or by name when
// sorted. It lays out when it starts and whenever Reposition is called.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool sorted;

	void Start() { Reposition(); }

	public void Reposition() {
		var children = new List<Transform>();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) { children.Add(child); }
		}
		if (sorted) { children.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); }
		int x = 0, y = 0;
		foreach (Transform child in children) {
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			if (maxPerLine > 0 && ++x >= maxPerLine) {
				x = 0;
				++y;
			}
			else if (maxPerLine <= 0) {
				++x;
			}
		}
	}
}
