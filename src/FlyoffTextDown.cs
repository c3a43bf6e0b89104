/// <summary>
/// A text that drops from its origin (a resource spent).
/// </summary>
public class FlyoffTextDown : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
