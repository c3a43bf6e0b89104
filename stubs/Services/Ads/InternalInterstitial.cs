// Stand-in for the ad framework's internal interstitial: one of the game's own popups that the
// internal interstitial adapter shows in an ad placement. The game's subclasses say when they can
// show and what showing does; showing, clicks and dismissal are reported here.
using System;

public abstract class InternalInterstitial {
	public static event Action<InternalInterstitial> on_show_event;
	public static event Action<InternalInterstitial> on_dismiss_event;
	public static event Action<InternalInterstitial, string> on_click_event;

	public abstract string Identifier { get; }
	public string PlacementAlias { get; private set; }
	public string PlacementID { get; private set; }

	public abstract bool can_show();

	public virtual void show(string placement_alias, string placement_id) {
		PlacementAlias = placement_alias;
		PlacementID = placement_id;
		on_show_event?.Invoke(this);
	}

	protected void on_click(string button_identifier) { on_click_event?.Invoke(this, button_identifier); }

	protected void dismiss() {
		on_dismiss_event?.Invoke(this);
		InternalInterstitialAdapter.on_dismissed(this);
	}
}
