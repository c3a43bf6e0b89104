/*
 * Yes/no popup. show stores a callback that the confirm click runs, optionally dismissing first.
 * Decline and back navigation dismiss the popup. In the editor, both choices report the title and
 * first message label through static events.
 */
using UnityEngine;
using System;

public class PopupConfirmation : PopupGenericMessage
{
    [SerializeField]
    private bool    m_dismiss_on_confirm = false;

    public static event Action<string, string> editor_on_popup_confirmation_confirm_event;
    public static event Action<string, string> editor_on_popup_confirmation_decline_event;

    protected Action    m_on_confirm;

    public void show(string title, string message, Action on_confirm)
    {
        // on_show_start clears m_on_confirm, so the callback is assigned only after the base show
        // call.
        show(title, message, false);
        m_on_confirm = on_confirm;
    }

    public virtual void on_confirm_click()
    {
        // When this flag is off, the popup stays open after confirming unless the callback closes
        // it.
        if(m_dismiss_on_confirm)
        { dismiss(); }

        if (m_on_confirm != null)
        { m_on_confirm(); }

        if (Application.isEditor)
        {
            if (editor_on_popup_confirmation_confirm_event != null)
            {
                editor_on_popup_confirmation_confirm_event(m_title_label.text, m_message_label[0].text);
            }
        }
    }

    public virtual void on_decline_click()
    {
        dismiss();

        if (Application.isEditor)
        {
            if (editor_on_popup_confirmation_decline_event != null)
            {
                editor_on_popup_confirmation_decline_event(m_title_label.text, m_message_label[0].text);
            }
        }
    }

    public override bool navigate_backwards()
    {
        // Back navigation counts as a decline only when the base class accepts it.
        if(base.navigate_backwards())
        {
            on_decline_click();
            return true;
        }
        return false;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        m_on_confirm = null;
    }
}
