/// <summary>
/// A video point flying to the points bar of the videos popup.
/// </summary>
public class FlyoffPopupPoints : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
