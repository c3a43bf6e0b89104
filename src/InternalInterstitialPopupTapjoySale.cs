/*
 * Gates, shows and reports the Tapjoy sale popup as an internal interstitial. It follows the same
 * pattern as the starter-pack interstitial, with two differences. It also requires an active
 * TapjoySale sale. Its cooldown is a TimerManager date timer kept under a key rather than a saved
 * date. show subscribes the click and dismiss listeners, opens the popup and restarts that timer.
 * The dismiss listener then removes both subscriptions and ends the interstitial.
 */
using UnityEngine;
using System;
using CoreTech;

public class InternalInterstitialPopupTapjoySale : InternalInterstitial
{
    private const string DATE_UNTIL_CAN_SHOW_KEY = "PopupTapjoySale::DateUntilCanShow";

    public override string Identifier { get { return "PopupTapjoySale"; } }
    public static DateTime DateUntilCanShow { get { return TimerManager.get_target_date(DATE_UNTIL_CAN_SHOW_KEY); } }
    /// <summary>
    /// Read from the TimerManager timer under the key. A value above zero blocks can_show.
    /// </summary>
    public static float SecondsUntilCanShow { get { return (float)TimerManager.get_time_remaining(DATE_UNTIL_CAN_SHOW_KEY).TotalSeconds; } }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_set_cooldown(TimeSpan timespan)
    {
        // Any existing timer under the key is cleared before the new target date is added.
        TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
        TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, DateTime.UtcNow.Add(timespan), true);
    }

    public override bool can_show()
    {
        if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        { return false; }

        if (!MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale))
        { return false; }
        
        if (SecondsUntilCanShow > 0.0f)
        { return false; }

        if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex < ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value)
        { return false; }

        return true;
    }
    public override void show(string placement_alias, string placement_id)
    {
        PopupTapjoySale.on_tapjoy_clicked_event += on_tapjoy_clicked_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoySale>().show();

        TimerManager.clear_timer(DATE_UNTIL_CAN_SHOW_KEY);
        // Unlike the starter pack, the cooldown is measured from DateTime.UtcNow. For example, a
        // cooldown value of 3600 sets the target to one hour from now.
        TimerManager.add_date_timer(DATE_UNTIL_CAN_SHOW_KEY, DateTime.UtcNow.Add(TimeSpan.FromSeconds(ABVariables.TAPJOY_SALE_POPUP_COOLDOWN.Value)), true);

        base.show(placement_alias, placement_id);
    }

    private void on_tapjoy_clicked_listener(PopupBase popup)
    {
        // Only the first Tapjoy click per showing is reported, as "FreeGemsButton".
        PopupTapjoySale.on_tapjoy_clicked_event -= on_tapjoy_clicked_listener;

        on_click("FreeGemsButton");
    }

    private void on_popup_dismiss_listener(PopupBase popup)
    {
        // Closing of any other popup is ignored, because this event is shared by all popups.
        if (!(popup is PopupTapjoySale))
        { return; }

        PopupTapjoySale.on_tapjoy_clicked_event -= on_tapjoy_clicked_listener;
        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
        dismiss();
    }
}
