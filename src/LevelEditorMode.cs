/// <summary>
/// Design places world objects, Enemy draws patrol waypoints for the selected enemy, Art only shows
/// the grid.
/// </summary>
public enum LevelEditorMode
{
	Design = 0,
	Enemy,
	Art
}
