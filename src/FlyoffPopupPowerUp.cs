/// <summary>
/// A power-up rising from a popup (power-ups have no counter to fly to).
/// </summary>
public class FlyoffPopupPowerUp : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
