/*
 * Shared base for popups. It plays the show tweens when showing starts and stops particle systems
 * when dismissal starts. It raises static show and dismiss events once those transitions complete.
 * Only PopupManager is accepted as a tombstone requester. When the timer finishes, the popup
 * dismisses itself.
 */
using UnityEngine;
using System;


public abstract class PopupBase : UIBase
{
    [SerializeField]
    protected UITweener[] m_show_tweens;

    /// <summary>
    /// These events are static and fire for every popup instance, so listeners must check the
    /// popup's type.
    /// </summary>
    public static event Action<PopupBase> on_popup_show_event;
    public static event Action<PopupBase> on_popup_dismiss_event;

    protected override void on_show_start()
    {
        base.on_show_start();

        play_show_tweens();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        
        UIHelper.stop_particles(m_particle_systems, true);
    }

    protected sealed override void on_show_complete()
    {
        if (on_popup_show_event != null) { on_popup_show_event(this); }
    }

    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();

        if (on_popup_dismiss_event != null) { on_popup_dismiss_event(this); }
    }

    protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
    {
        return requester is PopupManager;
    }

    protected virtual void purchase() { }

    protected virtual void confirm_purchase(string product, PlayerResourceChangeData price)
    {
        // The popup closes first, and purchase runs only if the player accepts the
        // PopupConfirmation that replaces it.
        dismiss();

        string message = string.Format("Purchase {0} for {1}?", product, StringDefinitions.build_string(price, 0));
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupConfirmation>().show("Purchase", message, purchase);
    }

    protected override void on_timer_complete()
    {
        base.on_timer_complete();

        dismiss();
    }

    protected void play_show_tweens()
    {
        UITweener longest_tween = UIHelper.play_tweens(m_show_tweens, true, true);
        if(longest_tween != null)
        {
            // Waits for the longest tween plus a 0.01 s margin. For example, a delay of 0.2 and a
            // duration of 0.5 give 0.71 s.
            GameHelper.wait_to_call(this, on_show_tweens_complete, (longest_tween.delay + longest_tween.duration + 0.01f), false);
        }
    }

    private void on_show_tweens_complete()
    {
        foreach(UITweener tween in m_show_tweens)
        {
            Transform tween_transform = tween.transform;
            // Resets each tweened transform's local values, then broadcasts MarkAsChanged so NGUI
            // widgets under it refresh.
            GameHelper.reset_locals(tween_transform);
            tween_transform.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
        }
    }
}
