/// <summary>
/// Score flying to the score counter (first look).
/// </summary>
public class FlyoffScreenLevelScore00 : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.LevelScore; }
	}
}
