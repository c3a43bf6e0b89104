using System;
using UnityEngine;

/// <summary>
/// The level grid: NUM_COLUMNS columns left to right by NUM_ROWS rows bottom to top, cells of
/// CELL_SIZE units. Cell (0, 0) is centred on the world origin, so cell (column, row) is centred
/// on (column, row) * CELL_SIZE. The grid is made once and kept; world objects mark the cells they
/// cover (Cell.WorldObject, Cell.PendingWorldObject).
/// </summary>
public static class LevelCells
{
	public const int NUM_COLUMNS = 14;

	public const int NUM_ROWS = 17;

	public const float CELL_SIZE = 0.75f;

	private static Cell[,] s_cells;

	private static Cell[,] Cells
	{
		get
		{
			if (s_cells == null)
			{
				s_cells = new Cell[NUM_COLUMNS, NUM_ROWS];

				for (int column = 0; column < NUM_COLUMNS; ++column)
				{
					for (int row = 0; row < NUM_ROWS; ++row)
					{
						s_cells[column, row] = new Cell(column, row, new Vector3(column * CELL_SIZE, row * CELL_SIZE, 0f));
					}
				}
			}

			return s_cells;
		}
	}

	public static bool is_in_bounds(int column, int row)
	{
		return column >= 0 && column < NUM_COLUMNS && row >= 0 && row < NUM_ROWS;
	}

	/// <summary>
	/// The cell at X column and Y row; null off the grid.
	/// </summary>
	public static Cell get_cell(IntVector2 coords)
	{
		return is_in_bounds(coords.X, coords.Y) ? Cells[coords.X, coords.Y] : null;
	}

	/// <summary>
	/// The cell by its two indices, the first running along x (0 to NUM_COLUMNS - 1) and the
	/// second along y (0 to NUM_ROWS - 1), whatever the names say: the callers pass them so
	/// (PowerUpMeteorStorm walks "14 rows by 17 columns", LootManager clamps x by "row").
	/// Null off the grid.
	/// </summary>
	public static Cell get_cell(int row, int col)
	{
		return get_cell(new IntVector2(row, col));
	}

	/// <summary>
	/// The cell whose square holds the position; null off the grid.
	/// </summary>
	public static Cell get_cell(Vector3 position)
	{
		return get_cell(new IntVector2(Mathf.FloorToInt(position.x / CELL_SIZE + 0.5f), Mathf.FloorToInt(position.y / CELL_SIZE + 0.5f)));
	}

	/// <summary>
	/// The cell under the pointer, seen through the game's camera; null with no camera or off the
	/// grid.
	/// </summary>
	public static Cell get_cell_under_mouse()
	{
		Camera camera = Main.Camera != null ? Main.Camera : Camera.main;
		return camera != null ? get_cell(camera.ScreenToWorldPoint(Input.mousePosition)) : null;
	}

	/// <summary>
	/// The lower left cell of the block that two cells span.
	/// </summary>
	public static Cell get_root_cell(IntVector2 start, IntVector2 end)
	{
		return get_cell(new IntVector2(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y)));
	}

	/// <summary>
	/// Runs the operation on every cell of the grid from min to max column and row, both ends
	/// included; parts off the grid are left out.
	/// </summary>
	public static void operate_on_cells(int min_column, int max_column, int min_row, int max_row, Action<Cell> operation)
	{
		for (int column = Math.Max(min_column, 0); column <= Math.Min(max_column, NUM_COLUMNS - 1); ++column)
		{
			for (int row = Math.Max(min_row, 0); row <= Math.Min(max_row, NUM_ROWS - 1); ++row)
			{
				operation(Cells[column, row]);
			}
		}
	}

	/// <summary>
	/// Runs the operation on the square of cells up to radius cells around the centre cell, the
	/// centre included.
	/// </summary>
	public static void operate_on_cells(Cell center, int radius, Action<Cell> operation)
	{
		operate_on_cells(center.Column - radius, center.Column + radius, center.Row - radius, center.Row + radius, operation);
	}

	/// <summary>
	/// Runs the operation on the cells of the bounds (the maxima left out).
	/// </summary>
	public static void operate_on_cells(CellBounds bounds, Action<Cell> operation)
	{
		operate_on_cells(bounds.MinColumn, bounds.MaxColumn - 1, bounds.MinRow, bounds.MaxRow - 1, operation);
	}

	/// <summary>
	/// Whether the footprint fits from the root cell on: OutOfBounds when it reaches off the grid,
	/// else Occupied when an object covers one of its cells or is on its way there.
	/// </summary>
	public static CellAvailability is_space_available(Cell root_cell, Footprint footprint)
	{
		int num_columns = WorldObjectVisualDefinition.NUM_COLUMNS[footprint];
		int num_rows = WorldObjectVisualDefinition.NUM_ROWS[footprint];

		if (root_cell == null || !is_in_bounds(root_cell.Column + num_columns - 1, root_cell.Row + num_rows - 1))
		{
			return CellAvailability.OutOfBounds;
		}

		for (int column = 0; column < num_columns; ++column)
		{
			for (int row = 0; row < num_rows; ++row)
			{
				Cell cell = Cells[root_cell.Column + column, root_cell.Row + row];

				if (cell.WorldObject != null || cell.PendingWorldObject != null)
				{
					return CellAvailability.Occupied;
				}
			}
		}

		return CellAvailability.Available;
	}

	/// <summary>
	/// Whether the enemy can sweep the block from the root cell on: its own footprint stretched
	/// by columns and rows, all on the grid and covered by nothing but the enemy itself. For
	/// example, a 2x1 enemy moving 3 columns needs 5x1 cells.
	/// </summary>
	public static bool is_space_available(Cell root_cell, WorldObjectBase enemy, int columns, int rows)
	{
		int num_columns = columns + enemy.NumColumns;
		int num_rows = rows + enemy.NumRows;

		if (root_cell == null || !is_in_bounds(root_cell.Column + num_columns - 1, root_cell.Row + num_rows - 1))
		{
			return false;
		}

		for (int column = 0; column < num_columns; ++column)
		{
			for (int row = 0; row < num_rows; ++row)
			{
				Cell cell = Cells[root_cell.Column + column, root_cell.Row + row];

				if ((cell.WorldObject != null && cell.WorldObject != enemy) || (cell.PendingWorldObject != null && cell.PendingWorldObject != enemy))
				{
					return false;
				}
			}
		}

		return true;
	}
}
