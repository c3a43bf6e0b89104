using System;

/// <summary>
/// A pair of whole numbers: a cell's column (X) and row (Y), or a step between cells. A class, so a
/// field can hold none (the level editor clears its selected cell to null).
/// </summary>
[Serializable]
public class IntVector2 {
	public int X;
	public int Y;

	public IntVector2() {
	}

	public IntVector2(int x, int y) {
		X = x;
		Y = y;
	}
}
