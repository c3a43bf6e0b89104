/*
 * Premium-currency toast. It is shown when a purchase starts, when loot changes premium currency,
 * and while product or purchase-result popups are open. It is dismissed when the premium currency
 * popup opens. Popup reactions are skipped while any screen is active, and closing a popup cuts a
 * long wait down to one second.
 */
using UnityEngine;

public class ToastCurrencyPremium : ToastBase
{
    public void show(float wait_duration = -1.0f)
    {
        // Stops any running waiting_coroutine so the new wait replaces it.
        StopAllCoroutines();
        // A non-positive wait_duration, including the default -1, falls back to m_wait_duration.
        m_remaining_wait = wait_duration > 0.0f ? wait_duration : m_wait_duration;
        play_tweens();
    }

    // override -------------------------------------------

    public override void setup_listeners()
    {
        base.setup_listeners();

        IAPHelper.on_purchase_initiated_event += on_purchase_initiated_listener;
        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        PopupBase.on_popup_show_event += on_popup_show_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
    }

    private void OnDestroy()
    {
        IAPHelper.on_purchase_initiated_event -= on_purchase_initiated_listener;
        LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
        PopupBase.on_popup_show_event -= on_popup_show_listener;
        PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
    }

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        StartCoroutine(waiting_coroutine());
    }
    
    // listeners -------------------------------------------

    private void on_purchase_initiated_listener(string sku)
    {
        show();
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
        {
            return;
        }

        if (popup is PopupCurrencyPremium)
        {
            dismiss();
        }
        else if (popup is PopupProducts ||
                 popup is PopupPurchaseSuccessful ||
                 popup is PopupTapjoySuccess)
        {
            // float.MaxValue never counts down, so the toast stays until it is dismissed or
            // shortened by on_popup_dismiss_listener.
            show(float.MaxValue);
        }
    }

    private void on_popup_dismiss_listener(PopupBase popup)
    {
        // Only an active toast with at least one second left is shortened. E.g. float.MaxValue
        // becomes 1.0, which the waiting loop finishes within two more half-second steps.
        if (!gameObject.activeSelf ||
            m_remaining_wait < 1.0f)
        {
            return;
        }

        m_remaining_wait = 1.0f;
    }

    private void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        int _num_currency_premium = 0;
        // Sums ChangeAmount over premium-currency entries only; e.g. +5 and +10 premium with +3 of
        // another type gives 15.
        loot_event_data.PlayerResources.ForEach((x) => { _num_currency_premium += x.PlayerResourceType == PlayerResourceType.CurrencyPremium ? x.ChangeAmount : 0; });

        // With no premium-currency change, no flyoff or toast appears.
        if (_num_currency_premium == 0)
        {
            return;
        }

        MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyPremium>(_num_currency_premium, 0.0f, loot_event_data.ScreenPosition);
        show();
    }
}
