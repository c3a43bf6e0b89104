/*
 * Daily gift popup. Availability compares a saved ready date with Main.LastConfirmedDate. Showing
 * picks the available or unavailable display. While unavailable, a countdown runs, and when it
 * ends the display is refreshed rather than the popup dismissed. Collect opens the reward popup.
 * Cancel and back navigation raise the cancel event.
 */
using UnityEngine;
using System;

public class PopupDailyGift : PopupBase
{
    public static event Action      on_cancel_clicked_event;
    public static event Action      on_collect_clicked_event;

    public const string             DATE_GIFT_READY_SAVE_KEY = "PopupDailyGift::DateGiftReady";
    /// <summary>
    /// With nothing saved this returns new DateTime(), the minimum date, so the gift is available
    /// on first run.
    /// </summary>
    public static DateTime          DateGiftReady { get { return SaveSystem.get_date(DATE_GIFT_READY_SAVE_KEY, new DateTime()); } set { SaveSystem.set_date(DATE_GIFT_READY_SAVE_KEY, value); } }
    public static float             SecondsUntilGiftReady { get { return (float)(DateGiftReady - Main.LastConfirmedDate).TotalSeconds; } }
    /// <summary>
    /// Zero counts as ready. A ready date equal to the confirmed date gives 0, so the gift is
    /// available.
    /// </summary>
    public static bool              IsAvailable { get { return SecondsUntilGiftReady <= 0.0f; } }
    
    [SerializeField]
    private GameObject              m_display_available;
    [SerializeField]
    private GameObject              m_display_unavailable;

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_ready_gift_early(float seconds)
    {
        DateGiftReady = Main.LastConfirmedDate.AddSeconds(seconds);
    }

    public override bool navigate_backwards()
    {
        if (!base.navigate_backwards())
        { return false; }

        if (on_cancel_clicked_event != null) { on_cancel_clicked_event(); }
        return true;
    }

    public void on_cancel_click()
    {
        dismiss();

        if (on_cancel_clicked_event != null) { on_cancel_clicked_event(); }
    }

    public void on_collect_click()
    {
        dismiss();

        // The reward popup is opened before collect listeners are notified.
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupDailyGiftReward>().show();

        if (on_collect_clicked_event != null) { on_collect_clicked_event(); }
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        refresh();
    }

    protected override void on_timer_complete()
    {      
        refresh();
    }

    protected override void on_timer_changed()
    {
        base.on_timer_changed();

        // Shifts the label left in proportion to its width and text length. A width of 80 and 8
        // characters give 80 / 8 * 0.5 * 8 = 40, so x is -40.
        float adjust_x = m_label_timer.width / 8f * 0.5f * m_label_timer.text.Length;
        m_label_timer.transform.localPosition = new Vector3(-adjust_x, 0, 0);
    }

    protected override void fetch_seconds()
    {
        m_seconds = SecondsUntilGiftReady;
    }

    private void refresh()
    {
        NGUITools.SetActive(m_display_available, IsAvailable);
        NGUITools.SetActive(m_display_unavailable, !IsAvailable);

        // The countdown runs only while the gift is not ready.
        if (!IsAvailable)
        { StartCoroutine(timer_coroutine()); }
    }
}
