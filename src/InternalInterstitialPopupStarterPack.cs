/*
 * Decides when the starter-pack popup may appear as an internal interstitial, opens it, and
 * reports a purchase click or its closing back through the base interstitial. can_show requires
 * the pack to be available, no popup or tutorial open, an elapsed cooldown and a minimum
 * progression index. show subscribes two static listeners before opening the popup and then
 * restarts the cooldown. The dismiss listener removes both subscriptions and ends the
 * interstitial.
 */
using UnityEngine;
using System;
using CoreTech;

public class InternalInterstitialPopupStarterPack : InternalInterstitial
{
    private const string DATE_UNTIL_CAN_SHOW_KEY = "PopupStarterPack::DateAutoShow";
    
    public override string Identifier { get { return "PopupStarterPack"; } }
    /// <summary>
    /// With nothing saved this returns new DateTime(), the minimum date, so a fresh install is
    /// never held back by the cooldown.
    /// </summary>
    public static DateTime DateUntilCanShow { get { return SaveSystem.get_date(DATE_UNTIL_CAN_SHOW_KEY, new DateTime()); } private set { SaveSystem.set_date(DATE_UNTIL_CAN_SHOW_KEY, value); } }
    /// <summary>
    /// Positive while the cooldown runs: a saved date of 10:05 against a confirmed date of 10:00
    /// gives 300.
    /// </summary>
    public static float SecondsUntilCanShow { get { return (float)(DateUntilCanShow - Main.LastConfirmedDate).TotalSeconds; } }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_set_cooldown(TimeSpan timespan)
    {
        DateUntilCanShow = Main.LastConfirmedDate.Add(timespan);
    }

    public override bool can_show()
    {
        if (!StarterPack.IsAvailable)
        { return false; }

        if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        { return false; }
        
        if (SecondsUntilCanShow > 0.0f)
        { return false; }

        if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex < ABVariables.STARTER_POPUP_STARTER_PACK_RPI.Value)
        { return false; }

        return true;
    }

    public override void show(string placement_alias, string placement_id)
    {
        WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStarterPack>().show();

        // The cooldown is based on Main.LastConfirmedDate, the same clock SecondsUntilCanShow
        // compares against.
        DateUntilCanShow = Main.LastConfirmedDate.AddSeconds(ABVariables.STARTER_POPUP_STARTER_PACK_COOLDOWN.Value);

        base.show(placement_alias, placement_id);
    }

    private void on_purchase_click_listener(WidgetProductIAP product)
    {
        // Unsubscribing here reports only the first purchase click of each showing.
        WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;

        on_click("PurchaseButton");
    }

    private void on_popup_dismiss_listener(PopupBase popup)
    {
        // The dismiss event is static and fires for every popup, so other popups are ignored.
        if (!(popup is PopupStarterPack))
        { return; }

        WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;

        dismiss();
    }
}
