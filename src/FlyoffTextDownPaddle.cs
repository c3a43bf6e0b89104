/// <summary>
/// A text that drops from the paddle (loot caught).
/// </summary>
public class FlyoffTextDownPaddle : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
