/// <summary>
/// A gem flying from a popup to the gem counter; sent in turn with the 00 look.
/// </summary>
public class FlyoffPopupCurrencyPremium01 : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.CurrencyPremium; }
	}
}
