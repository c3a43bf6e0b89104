/// <summary>
/// Footprints by what they mean to game rules rather than by size: Single is the one cell
/// footprint (a plain brick's).
/// </summary>
public static class WorldObjectFootprint
{
	public const Footprint Single = Footprint._1x1;
}
