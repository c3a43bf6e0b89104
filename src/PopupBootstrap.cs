/*
 * Two-step chooser. The first step lists kingdom types. A click on any listed button switches the
 * labels to level types, and a second click dismisses the popup. Dismissal starts loading the
 * pending level through LevelManager.
 */
using UnityEngine;
using System;

public class PopupBootstrap : PopupBase
{
    [SerializeField]
    private Transform       m_button_parent;
    [SerializeField]
    private UILabel         m_label_description;
    
    private UIButton[]      m_button_list;
    /// <summary>
    /// False while kingdom types are listed, true once level types are listed.
    /// </summary>
    private bool            m_kingdom_set = false;

    public void on_button_click()
    {
        for (int i = 0; i < m_button_list.Length; i++)
        {
            // UIButton.current is the NGUI button whose click is being handled. Clicks from
            // buttons outside m_button_list do nothing.
            if (m_button_list[i] == UIButton.current)
            {
                if (!m_kingdom_set)
                {
                    m_kingdom_set = true;
                    refresh();
                    break;
                }
                else
                {
                    dismiss();
                    break;
                }
            }
        }
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        
        refresh();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        MonoBehaviourSingleton<LevelManager>.Instance.load_pending_level();
    }

    private void refresh()
    {
        m_label_description.text = (m_kingdom_set ? "Level Type" : "Kingdom Type");

        Array level_types = Enum.GetValues(typeof(LevelType));

        for (int i = 0; i < m_button_list.Length; i++)
        {
            // Every button is hidden first, and only those with a matching entry are shown again.
            NGUITools.SetActive(m_button_list[i], false);

            if (m_kingdom_set)
            {               
                // Lists the first Length - 2 enum values. With 5 level types, buttons 0 to 2 are
                // shown.
                if (i < level_types.Length - 2)
                {
                    NGUITools.SetActive(m_button_list[i], true);
                    m_button_list[i].GetComponentInChildren<UILabel>().text = level_types.GetValue(i).ToString();
                }
            }
            else
            {
                // Lists Count - 1 kingdom definitions. With 4 definitions, buttons 0 to 2 are
                // shown.
                if(i < MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions.Count - 1)
                {
                    NGUITools.SetActive(m_button_list[i], true);
                    m_button_list[i].GetComponentInChildren<UILabel>().text = MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions[i].KingdomType.ToString();
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        
        // Collected once, sorted from direct children. This order decides which label each button
        // receives.
        m_button_list = GameHelper.get_sorted_components_in_direct_children<UIButton>(m_button_parent, false);
    }
}
