/// <summary>
/// A block of level cells for LevelCells.operate_on_cells: columns MinColumn up to but not
/// including MaxColumn, rows MinRow up to but not including MaxRow, so a root cell's column plus a
/// footprint's width bounds exactly the cells of that footprint.
/// </summary>
public class CellBounds
{
	public int MinColumn { get; set; }

	public int MaxColumn { get; set; }

	public int MinRow { get; set; }

	public int MaxRow { get; set; }
}
