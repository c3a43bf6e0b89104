/*
 * Drives the world map screen. When shown, it lays out the HUD buttons and runs a loading
 * coroutine. That coroutine snaps the scroll view to the kingdom holding the player's current
 * progression index and centres on its pip. After that, a loop refreshes the buttons and the
 * Facebook request badge once a second. Button visibility depends on progression thresholds read
 * from ABVariables when the object is created, plus login, network, sale and gift-timer state.
 * Shared state is the static IsLoading flag, input-disable requests keyed by this screen or by a
 * WidgetMap, and the static Hero and ActiveGlow references. Cloud-save loads, level progression,
 * sale changes and map celebrations come back in through the listeners registered in
 * setup_listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenMap : ScreenScrollable
{
    private const string PLACEMENT_OFFERWALL = "OfferwallWorldMapHUD";

    [SerializeField] private UITexture m_texture_cross_promo;
    [SerializeField] private GameObject m_display_cross_promo;
    [SerializeField] private GameObject m_display_facebook_inbox;
    [SerializeField] private GameObject m_display_facebook_invite;
    [SerializeField] private GameObject m_display_facebook_notif;
    [SerializeField] private GameObject m_display_daily_gift;
    [SerializeField] private GameObject m_display_daily_gift_locked;
    [SerializeField] private GameObject m_display_starter_pack;
    [SerializeField] private GameObject m_display_tapjoy;
    [SerializeField] private GameObject m_display_gem_sale;
    [SerializeField] private UIGrid m_grid_left;
    [SerializeField] private UIGrid m_grid_right;
    [SerializeField] private GameObject m_active_glow;
    [SerializeField] private WidgetMapHero m_widget_hero;
    /// <summary>
    /// Lower scroll bound. Awake applies it, with m_max_scroll_y, to the scroll view's y clamp, so
    /// changing either after Awake has no effect.
    /// </summary>
    [SerializeField] private float m_min_scroll_y = -18550.0f;
    [SerializeField] private float m_max_scroll_y;
    private WidgetMapScrollable[] m_widgets_map_scrollable;
    private UILabel m_label_facebook_notif;
    /// <summary>
    /// Read once at construction. refresh_buttons shows the invite button only when this equals
    /// true and the player is logged in.
    /// </summary>
    private bool m_facebook_invite_availability = ABVariables.FACEBOOK_INVITE_AVAILABILITY.Value;
    /// <summary>
    /// Progression-index thresholds, each read once at construction. A button shows only when
    /// CurrentProgressionIndex is at least its value; e.g. with a threshold of 5 it appears at
    /// index 5 but not at 4.
    /// </summary>
    private int m_cross_promo_rpi = ABVariables.CROSS_PROMO_RPI.Value;
    private int m_daily_gift_rpi = ABVariables.DAILY_GIFT_RPI.Value;
    private int m_starter_screen_map_rpi = ABVariables.STARTER_SCREEN_MAP_RPI.Value;
    private int m_tapjoy_rpi = ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value;
    private int m_gem_sale_rpi = ABVariables.GEM_SALE_RPI.Value;
    /// <summary>
    /// Set from SaleManager in on_show_start and updated by on_sale_change_listener.
    /// refresh_buttons only picks it up on its next call, which is at most about a second later
    /// while polling.
    /// </summary>
    private bool m_is_gem_sale_active;

    public Transform TransformDailyGift
    {
        get
        {
            // Returns whichever daily gift button refresh_buttons made active. Below the daily
            // gift threshold both are hidden and the locked one's transform is returned.
            return m_display_daily_gift.activeSelf ? m_display_daily_gift.transform : m_display_daily_gift_locked.transform;
        }
    }

    public Transform TransformStarterPack
    {
        get
        {
            return m_display_starter_pack.transform;
        }
    }
    
    public Transform TransformTapjoy
    {
        get
        {
            return m_display_tapjoy.transform;
        }
    }

    // events
    public static event System.Action on_button_refresh_event;
    public static event System.Action on_cross_promo_clicked_event;
    public static event System.Action on_cross_promo_toggled_event;
    public static event System.Action on_daily_gift_clicked_event;
    public static event System.Action on_load_map_start_event;
    public static event System.Action on_load_map_complete_event;
    public static event System.Action on_starter_pack_clicked_event;
    public static event System.Action on_tapjoy_clicked_event;
    public static event System.Action on_currency_premium_clicked_event;

    // public static accessors
    public static GameObject ActiveGlow { get; private set; }
    /// <summary>
    /// True from the start of load_map_coroutine until input is re-enabled at its end.
    /// poll_coroutine does no work while it is set.
    /// </summary>
    public static bool IsLoading { get; private set; }
    public static WidgetMapHero Hero { get; private set; }

    public override bool navigate_backwards()
    {
        validate_disable_input_requests();
        // Pending disable requests, such as a running map load or a celebration, block leaving the
        // screen. Returning false tells the caller the back action was not handled.
        if (m_disable_input_requests.Count > 0)
        {
            return false;
        }
        // Going back from the map opens the login screen.
        MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().show();
        return true;
    }

    public override void refresh()
    {
        // The base refresh rebuilds the scrollable content before the HUD buttons are
        // re-evaluated.
        base.refresh();
        refresh_buttons();
    }

    public void on_cross_promo_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCrossPromo>().show();

        if (on_cross_promo_clicked_event != null)
        {
            on_cross_promo_clicked_event();
        }
    }

    public void on_facebook_inbox_click()
    {
        // Offline players get the no-internet popup instead of the inbox.
        if (!NetworkStateManager.isConnected)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
            return;
        }

        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInbox>().show();
    }

    public void on_facebook_invite_click()
    {
        if (!NetworkStateManager.isConnected)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
            return;
        }

        // Within the invite limit, the Facebook app invite request opens and the HUD button is
        // recorded as the invite source. Otherwise the limit-reached popup is shown.
        if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_invites())
        {
            GCFacebookManager.Instance.show_app_invite_request("Come play Brick Breaker Hero with me!",
                                                               "Come play Brick Breaker Hero with me!",
                                                               "AppInvite");
            SocialManager.LastPlaceInviteWasClicked = SocialManager.InviteSource.HUDButton;
        }
        else
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookLimitReached>().show(true);
        }
    }

    public void on_daily_gift_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupDailyGift>().show();

        if (on_daily_gift_clicked_event != null)
        {
            on_daily_gift_clicked_event();
        }
    }

    public void on_starter_pack_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStarterPack>().show();

        if (on_starter_pack_clicked_event != null)
        {
            on_starter_pack_clicked_event();
        }
    }

    public void on_tapjoy_click()
    {
        // Shows the pending popup unless it is suppressed or switched off by the flag. Otherwise
        // it redirects straight to the offerwall with the placement passed as the Source
        // parameter. The clicked event fires on either path.
        if (!PopupTapjoyPending.IsSuppressed && ABVariables.TAPJOY_POPUP_PENDING.Value)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoyPending>().show();
        }
        else
        {
            Dictionary<string, string> _redirect_parameters = new Dictionary<string, string>();
            _redirect_parameters["Source"] = PLACEMENT_OFFERWALL;

            MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyPremium, PLACEMENT_OFFERWALL, _redirect_parameters);
        }

        if (on_tapjoy_clicked_event != null)
        {
            on_tapjoy_clicked_event();
        }
    }

    public void on_currency_premium_click()
    {
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
        // Records that the gem shop was entered from this HUD button.
        Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.GemShopHUDButton;

        if (on_currency_premium_clicked_event != null)
        {
            on_currency_premium_clicked_event();
        }
    }

    /// <summary>
    /// Calls to this method are compiled away unless UNITY_EDITOR or DEBUG is defined. It clicks
    /// the pip for the given absolute level index, if any kingdom widget holds one.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_click_pip(int index)
    {
        WidgetMapPip _pip = get_pip(index);
        if (_pip != null)
        {
            _pip.on_click();
        }
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        // start_coroutines calls refresh_buttons before the sale flag below is updated, so that
        // first pass uses the previous value. The refresh inside load_map_coroutine, 0.1 s later,
        // picks up the new one.
        start_coroutines();
        m_is_gem_sale_active = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale);            
    }
    
    protected override ISortable[] fetch_data()
    {
        // Called from ScreenScrollable.Awake. These kingdom definitions become the scrollable data
        // that load_map_coroutine searches.
        return MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions.ToArray();
    }

    protected override void setup_listeners()
    {
        base.setup_listeners();
        
        // These subscriptions route cloud loads, progression, sale changes and map celebrations
        // into the listeners further down.
        BoACloudSaveManager.on_load_complete_event += on_cloud_save_load_complete_listener;
        LevelManager.on_level_progression_event += on_level_progression_listener;
        SaleManager.on_sale_change_event += on_sale_change_listener;
        WidgetMap.on_map_celebration_start_event += on_map_celebration_start_listener;
        WidgetMap.on_map_celebration_complete_event += on_map_celebration_complete_listener;
    }

    protected override void on_level_setup_start_listener()
    {
        base.on_level_setup_start_listener();

        // hero
        m_widget_hero.gameObject.SetActive(false);
        // The hero is hidden and moved under the scroll view transform so it scrolls with the map
        // content.
        m_widget_hero.transform.parent = m_scrollable_base.ScrollViewTransform;

        // Resets the invite source, which on_facebook_invite_click records, to Invalid at each
        // level setup.
        SocialManager.LastPlaceInviteWasClicked = SocialManager.InviteSource.Invalid;
    }

    private void start_coroutines()
    {
        // Both coroutines are started together because the cloud-load restart stops them with
        // StopAllCoroutines, which also ends the polling loop.
        refresh_buttons();
        StartCoroutine(load_map_coroutine());
        StartCoroutine(poll_coroutine());
    }


    private void refresh_buttons()
    {
        // Fixed to true, so the invite button depends only on login and on
        // m_facebook_invite_availability being true.
        bool _fb_publish = true;
        int _progression_index = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
        bool _display_cross_promo = CrossPromo.ButtonTexture != null && _progression_index >= m_cross_promo_rpi && NetworkStateManager.isConnected;
        // Captured before SetActive below changes the object. It is true only on a call where the
        // button goes from hidden to shown, and false on every later call while the button stays
        // visible.
        bool _first_display_cross_promo = !m_display_cross_promo.activeSelf && _display_cross_promo;

        NGUITools.SetActive(m_display_cross_promo, _display_cross_promo);
        // The texture is assigned even when the button is hidden, and it may be null then.
        m_texture_cross_promo.mainTexture = CrossPromo.ButtonTexture;
        m_texture_cross_promo.MakePixelPerfect();

        NGUITools.SetActive(m_display_facebook_invite, GCFacebookManager.Instance.IsLoggedIn && (m_facebook_invite_availability == _fb_publish));
        NGUITools.SetActive(m_display_facebook_inbox, GCFacebookManager.Instance.IsLoggedIn);

        bool _display_daily_gift_availability = _progression_index >= m_daily_gift_rpi;
        // Above the threshold, exactly one gift button is active: the live one once
        // SecondsUntilGiftReady is 0 or below, the locked one while time remains. Below the
        // threshold neither shows.
        NGUITools.SetActive(m_display_daily_gift, _display_daily_gift_availability && PopupDailyGift.SecondsUntilGiftReady <= 0);
        NGUITools.SetActive(m_display_daily_gift_locked, _display_daily_gift_availability && PopupDailyGift.SecondsUntilGiftReady > 0);

        bool _display_starter_pack = StarterPack.IsAvailable && _progression_index >= m_starter_screen_map_rpi;
        NGUITools.SetActive(m_display_starter_pack, _display_starter_pack);

        bool _display_tapjoy = _progression_index >= m_tapjoy_rpi;
        NGUITools.SetActive(m_display_tapjoy, _display_tapjoy);

        bool _display_gem_sale = _progression_index >= m_gem_sale_rpi && m_is_gem_sale_active;
        NGUITools.SetActive(m_display_gem_sale, _display_gem_sale);

        // The grids are laid out again after buttons may have been shown or hidden above, then
        // disabled until the next call.
        m_grid_left.Reposition();
        m_grid_left.enabled = false;

        m_grid_right.Reposition();
        m_grid_right.enabled = false;

        // Raised on every call, which means about once a second while polling, not only when
        // something changed.
        if (on_button_refresh_event != null)
        {
            on_button_refresh_event();
        }

        // only for the first time cross promo's button gets displayed
        if (_first_display_cross_promo && on_cross_promo_toggled_event != null)
        {
            on_cross_promo_toggled_event();
        }
    }

    public void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
    {
        // Other sale types are ignored. The stored flag takes effect at the next refresh_buttons.
        if (which_sale != SaleManager.SaleType.GemSale)
        {
            return;
        }

        m_is_gem_sale_active = is_sale_active;
    }

    private WidgetMapPip get_pip(int absolute_index)
    {
        // Asks each kingdom widget in array order and returns the first pip found, or null when no
        // widget holds the index.
        for (int i = 0; i < m_widgets_map_scrollable.Length; ++i)
        {
            WidgetMapPip _pip = m_widgets_map_scrollable[i].get_pip(absolute_index);
            if (_pip != null)
            {
                return _pip;
            }
        }
        return null;
    }

    IEnumerator load_map_coroutine()
    {
        if (on_load_map_start_event != null)
        {
            on_load_map_start_event();
        }

        // IsLoading, the disable request keyed by this screen and the disabled panel stay in place
        // until the end of this coroutine.
        IsLoading = true;
        disable_input(this);
        m_scrollable_base.Panel.enabled = false;

        yield return new WaitForSeconds(0.1f);

        refresh();

        // find kingdom
        KingdomDefinition _kingdom_definition = null;
        // Stops at the first kingdom whose range contains the current progression index. E.g.
        // index 12, with kingdoms covering 0–9 and 10–19, picks the second. If none matches, the
        // variable is left at the last entry checked.
        foreach (ISortable _data in m_scrollable_base.Data)
        {
            _kingdom_definition = _data as KingdomDefinition;
            if (_kingdom_definition.contains_level_index(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex))
            {
                break;
            }
        }

        // Waits for the snap to the chosen kingdom to finish before that kingdom's widget is
        // looked up and refreshed.
        yield return StartCoroutine(m_scrollable_base.snap_to_data_coroutine(_kingdom_definition));

        // center the level for the relevant kingdom
        WidgetMapScrollable _widget = System.Array.Find<WidgetMapScrollable>(m_widgets_map_scrollable, (x) => { return x.KingdomType == _kingdom_definition.KingdomType; });
        _widget.refresh();

        // The pip may be null here. In that case centring is retried after the remaining widgets
        // have been refreshed.
        WidgetMapPip _pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        if (_pip != null)
        {
            yield return StartCoroutine(m_scrollable_base.center_on_transform_coroutine(_pip.transform));
        }

        // make sure the others doesn't linger
        System.Array.ForEach<WidgetMapScrollable>(m_widgets_map_scrollable, (x) => { if (x.KingdomType != _kingdom_definition.KingdomType) x.refresh(); });

        // hopefully the pip becomes available
        if (_pip == null)
        {
            // Second lookup, after all widgets are refreshed. If it is still null, the view stays
            // where the kingdom snap left it.
            _pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
            if (_pip != null)
            {
                yield return StartCoroutine(m_scrollable_base.center_on_transform_coroutine(_pip.transform));
            }
        }

        // play the music
        yield return new WaitForSeconds(MonoBehaviourSingleton<SoundManager>.Instance.stop_music(true, 0.0f));
        // Overworld music starts after waiting the number of seconds stop_music returned.
        MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicOverworld, true, 0.0f, true);

        // Progress is saved every time the map finishes loading, before the panel and input come
        // back.
        MonoBehaviourSingleton<Main>.Instance.save(true);
        m_scrollable_base.Panel.enabled = true;
        enable_input(this);
        IsLoading = false;

        // The complete event fires one fixed update after input is restored.
        yield return new WaitForFixedUpdate();
        if (on_load_map_complete_event != null)
        {
            on_load_map_complete_event();
        }
    }

    IEnumerator poll_coroutine()
    {
        // Loops until stopped by StopAllCoroutines or by the object being deactivated.
        while (true)
        {
            // While the map is loading, or any popup or tutorial is active, it rechecks every
            // fixed update and does nothing else.
            if (IsLoading || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
            {
                yield return new WaitForFixedUpdate();
                continue;
            }

            // fb notification
            MonoBehaviourSingleton<SocialManager>.Instance.clean_up_requests();
            NGUITools.SetActive(m_display_facebook_notif, GCFacebookManager.Instance.Requests.Count > 0);
            // The badge text is capped at 99; e.g. 150 pending requests show 99.
            m_label_facebook_notif.text = Mathf.Clamp(GCFacebookManager.Instance.Requests.Count, 0, 99).ToString();

            // refresh
            refresh_buttons();

            // One-second interval between badge and button updates.
            yield return new WaitForSeconds(1.0f);
        }
    }

    // event listeners -------------------------------------------------------------------

    private void on_level_progression_listener(int current_index, int delta)
    {
        // Progression while the map is hidden is not refreshed here. The load on the next show
        // covers it.
        if (IsShowing)
        {
            refresh();
        }
    }

    private void on_cloud_save_load_complete_listener(bool has_index_changed)
    {
        if (!IsShowing)
        {
            return;
        }

        // A changed index needs the full load again to re-centre the map. StopAllCoroutines first
        // ends the running load and poll loops, so start_coroutines does not leave two polls
        // running.
        if (has_index_changed)
        {
            StopAllCoroutines();
            start_coroutines();
        }
        else
        {
            refresh();
        }
    }

    private void on_map_celebration_start_listener(WidgetMap widget_map)
    {
        // Input is disabled under the widget_map key. on_map_celebration_complete_listener
        // re-enables it with the same key, so each start needs a matching complete.
        disable_input(widget_map);
        StartCoroutine(m_scrollable_base.center_on_transform_coroutine(widget_map.CelebrationCenter));
    }

    private void on_map_celebration_complete_listener(WidgetMap widget_map)
    {
        // After the celebration, the view moves back to the current level's pip if one exists, and
        // queued popups are shown before input returns.
        WidgetMapPip _pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
        if (_pip != null)
        {
            StartCoroutine(m_scrollable_base.center_on_transform_coroutine(_pip.transform));
        }

        MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
        enable_input(widget_map);
    }

    // unity standard overrides ----------------------------------------------------------

    protected override void Awake()
    {
        // Must run first, because ScreenScrollable.Awake sets m_scrollable_base, which the lookups
        // below use.
        base.Awake();

        // The static references point at the most recently awakened map screen.
        ActiveGlow = m_active_glow;
        Hero = m_widget_hero;

        m_label_facebook_notif = m_display_facebook_notif.GetComponentInChildren<UILabel>();
        // Only direct children of the scroll grid count as kingdom widgets. get_pip searches this
        // array in this order.
        m_widgets_map_scrollable = GameHelper.get_components_in_direct_children<WidgetMapScrollable>(m_scrollable_base.GridTransform, false);

        // some reconfiguration
        UIScrollView _scroll_view = GetComponentInChildren<UIScrollView>();
        // Without a scroll view in the children, the configured y bounds are not applied.
        if (_scroll_view != null)
        {
            _scroll_view.set_y_clamp(m_min_scroll_y, m_max_scroll_y);
        }
    }
}
