/// <summary>
/// Whether a footprint fits on the level grid from a root cell (LevelCells.is_space_available):
/// every cell free, some cell covered (now or by a spawn on its way), or reaching off the grid.
/// </summary>
public enum CellAvailability
{
	Available,
	Occupied,
	OutOfBounds
}
