/// <summary>
/// A power-up flying off the playfield.
/// </summary>
public class FlyoffScreenPowerUp : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.Invalid; }
	}
}
