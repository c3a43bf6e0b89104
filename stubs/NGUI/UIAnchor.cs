// Stand-in for NGUI's UIAnchor: holds the side of the screen its object is pinned to; with no
// screen drawn, the side is only held.
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public enum Side { BottomLeft, BottomRight }

	public Side side = Side.BottomLeft;
}
