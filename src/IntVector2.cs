using System;

/// <summary>
/// A pair of whole numbers: a cell's column (X) and row (Y), or a step between cells.
/// </summary>
[Serializable]
public struct IntVector2 {
	public int X;
	public int Y;

	public IntVector2(int x, int y) {
		X = x;
		Y = y;
	}
}
