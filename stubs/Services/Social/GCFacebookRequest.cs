// Stand-in for the Facebook wrapper's app request received by the player (a gift, an ask for
// help or an answer to one), known by its type. Requests come from Facebook, which sends none to
// this device.
public class GCFacebookRequest {
	public string RequestType { get; internal set; }
	public GCFacebookFriend From { get; internal set; }
}
