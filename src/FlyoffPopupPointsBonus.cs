/// <summary>
/// A bonus video point flying to the bonus bar of the videos popup.
/// </summary>
public class FlyoffPopupPointsBonus : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
