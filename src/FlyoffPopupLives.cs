/// <summary>
/// A life flying from a popup to the lives counter.
/// </summary>
public class FlyoffPopupLives : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Lives; }
	}
}
