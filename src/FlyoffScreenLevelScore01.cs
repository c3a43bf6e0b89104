/// <summary>
/// Score flying to the score counter (second look).
/// </summary>
public class FlyoffScreenLevelScore01 : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.LevelScore; }
	}
}
