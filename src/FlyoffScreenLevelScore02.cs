/// <summary>
/// Score flying to the score counter (third look).
/// </summary>
public class FlyoffScreenLevelScore02 : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.LevelScore; }
	}
}
