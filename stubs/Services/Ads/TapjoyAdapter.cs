// Stand-in for the Tapjoy adapter (offer wall and pay-per-action). No Tapjoy server answers, so
// the offer wall view never opens; a completed pay-per-action is kept on the device and not sent.
using System.Collections.Generic;

public static class TapjoyAdapter {
	/// <summary>How offer-wall rewards are presented.</summary>
	public enum Method {
		CurrencyPop,
		Powerup10,
		Powerup20
	}

	static readonly HashSet<string> s_completed_actions = new HashSet<string>();

	public static Method RewardMethod { get; set; }

	public static bool IsViewShowing { get; private set; }

	public static void action_complete(string action_id) { s_completed_actions.Add(action_id); }
}
