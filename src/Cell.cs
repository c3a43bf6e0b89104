using UnityEngine;

/// <summary>
/// One square of the level grid (LevelCells): its column, row and centre, the world object covering
/// it, and the one that is on its way to cover it (a spawn still travelling there).
/// </summary>
public class Cell
{
	public Cell(int column, int row, Vector3 position)
	{
		Column = column;
		Row = row;
		Position = position;
	}

	public int Column { get; private set; }

	public int Row { get; private set; }

	public Vector3 Position { get; private set; }

	public WorldObjectBase WorldObject { get; set; }

	public WorldObjectBase PendingWorldObject { get; set; }

	/// <summary>
	/// True for the cell an object is anchored on: the lower left one of its footprint.
	/// </summary>
	public bool IsRoot { get { return WorldObject != null && WorldObject.RootCell == this; } }
}
