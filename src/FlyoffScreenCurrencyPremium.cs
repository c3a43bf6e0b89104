/// <summary>
/// A gem flying from where it was looted to the gem counter.
/// </summary>
public class FlyoffScreenCurrencyPremium : FlyoffBase
{
	public override PlayerResourceType PlayerResourceType
	{
		get { return PlayerResourceType.CurrencyPremium; }
	}
}
