/// <summary>
/// A text that rises from its origin.
/// </summary>
public class FlyoffTextUp : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
