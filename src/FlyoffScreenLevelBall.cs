/// <summary>
/// A ball left at the end of a level flying off to be counted.
/// </summary>
public class FlyoffScreenLevelBall : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.LevelBalls; }
	}
}
