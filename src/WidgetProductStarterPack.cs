/// <summary>
/// The starter pack offer; the metrics tell its purchase taps from other offers' by this type.
/// </summary>
public class WidgetProductStarterPack : WidgetProductIAP
{
}
