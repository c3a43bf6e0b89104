/*
 * Offers the gem sale popup when four conditions hold: a GemSale sale is active, no other popup or
 * tutorial is up, the cooldown has run out, and progression has reached the threshold. show
 * listens for the shop button click and for the popup's own dismissal, opens the popup and
 * restarts the cooldown. The click is reported through on_click; the dismissal unhooks both
 * listeners and calls dismiss.
 */
using System;
using CoreTech;
using GameCore;

public class InternalInterstitialPopupGemSale: InternalInterstitial
{
    private const string DATE_UNTIL_CAN_SHOW_KEY = "PopupGemSale::DateUntilCanShow";

    public override string Identifier { get { return "PopupGemSale"; } }

	public static DateTime DateUntilCanShow { get { return TimerManager.get_target_date(DATE_UNTIL_CAN_SHOW_KEY); } }
	public static float SecondsUntilCanShow { get { return (float)TimerManager.get_time_remaining(DATE_UNTIL_CAN_SHOW_KEY).TotalSeconds; } }
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_set_cooldown(System.TimeSpan timespan)
	{
		TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
		TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, System.DateTime.UtcNow.Add(timespan), true);
	}

	public override bool can_show()
	{
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
            return false;
		}

		// This is checked before the cooldown, so while no sale runs the popup never shows,
		// whatever time remains.
		if(!SaleManager.Instance.is_sale_active(SaleManager.SaleType.GemSale))
		{
			return false;
		}

		// Check cooldown.
		if (SecondsUntilCanShow > 0)
		{
			return false;
		}
		
		if(LevelManager.Instance.CurrentProgressionIndex < ABVariables.GEM_SALE_RPI.Value)
		{
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id)
	{
		PopupGemSale.on_go_to_gem_shop_click_event += on_go_to_gem_shop_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		
		MonoBehaviourSingleton<PopupManager>.Instance.@get<PopupGemSale>().show();

		TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
		// Example: a cooldown value of 3600 places the next allowed show one hour after this one,
		// measured from UtcNow.
		TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, System.DateTime.UtcNow.Add(System.TimeSpan.FromSeconds(ABVariables.GEM_SALE_POPUP_COOLDOWN.Value)), true);

		base.show(placement_alias, placement_id);
	}

	private void on_go_to_gem_shop_click_listener()
	{
		PopupGemSale.on_go_to_gem_shop_click_event -= on_go_to_gem_shop_click_listener;
		on_click("GoToGemShopButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// Only the sale popup's dismissal ends this interstitial, because the event fires for all
		// popups.
		if(!(popup is PopupGemSale))
		{
			return;
		}

		PopupGemSale.on_go_to_gem_shop_click_event -= on_go_to_gem_shop_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
