/*
 * Gem shop popup. It chooses the sale or default layout and product parent before the base show
 * logic runs. It then shows at most one extra offer, in priority order: starter pack, then
 * lives-max purchase, then Tapjoy. Products come from ProductManager's premium-currency list, and
 * the countdown seconds come from the gem sale's display time.
 */
using UnityEngine;

public class PopupCurrencyPremium : PopupProducts
{
    [SerializeField]
    private GameObject          m_display_tapjoy;
    [SerializeField]
    private UILabel             m_lives_max_label_description;
    [SerializeField]
    private UILabel             m_lives_max_label_current;
    [SerializeField]
    private UILabel             m_lives_max_label_new;
    [SerializeField]
    private WidgetProductIAP    m_lives_max_iap;
    [SerializeField]
    private WidgetProductIAP    m_starter_pack;

    [SerializeField] private Transform m_default_widget_display = null;
    [SerializeField] private Transform m_sale_widget_display = null;
    [SerializeField] private Transform m_widget_product_parent_default;
    [SerializeField] private Transform m_widget_product_parent_sale;
    [SerializeField] private UILabel m_header_text_field;

    public override void on_tapjoy_click()
    {
        dismiss();

        base.on_tapjoy_click();
    }

    protected override void on_show_start()
    {
        // m_widget_product_parent must be assigned before base.on_show_start runs, so the layout
        // choice comes first.
        bool isSaleActive = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale);

        NGUITools.SetActive(m_default_widget_display, !isSaleActive);
        NGUITools.SetActive(m_sale_widget_display, isSaleActive);

        if(isSaleActive == true) 
        {
            if (null != m_header_text_field) { m_header_text_field.text = "SALE!"; }
            m_widget_product_parent = m_widget_product_parent_sale;
            // The countdown and sale-change subscription start only during a gem sale.
            // on_dismiss_start removes the handler in both cases, which does nothing if it was
            // never added.
            StartCoroutine(timer_coroutine());
            SaleManager.on_sale_change_event += on_sale_change_listener;
        }
        else
        {
            if (null != m_header_text_field) { m_header_text_field.text = "Get Gems!"; }
            m_widget_product_parent = m_widget_product_parent_default;
        }

        base.on_show_start();

        PlacementAlias = "OfferwallGemShop";
        
        bool is_starter_pack_available = StarterPack.IsAvailable;
        if (is_starter_pack_available)
        {
            // The starter pack also needs the progression index to reach its threshold.
            is_starter_pack_available = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.STARTER_POPUP_CURRENCY_PREMIUM_RPI.Value;
        }

        // starter pack
        NGUITools.SetActive(m_starter_pack, is_starter_pack_available);
        if (is_starter_pack_available)
        {
            m_starter_pack.populate(StarterPack.Product);
        }

        // Lives max is hidden whenever the starter pack shows, so the two never appear together.
        bool is_lives_max = LivesMaxIAP.IsAvailable && !is_starter_pack_available;

        // lives max iap
        NGUITools.SetActive(m_lives_max_iap, is_lives_max);
        if (is_lives_max)
        {
            m_lives_max_iap.populate(LivesMaxIAP.Product);
            m_lives_max_label_current.text = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value.ToString();
            // Doubles the configured maximum. A value of 5 reads "Double Your Max Lives From 5 to
            // 10!"
            m_lives_max_label_new.text = (ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2).ToString();
            m_lives_max_label_description.text = string.Format("Double Your Max Lives From {0} to {1}!", m_lives_max_label_current.text, m_lives_max_label_new.text);
        }

        // Tapjoy shows only when neither other offer does and the progression threshold is met.
        bool is_tapjoy = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value && !is_starter_pack_available && !is_lives_max;

        // tapjoy
        NGUITools.SetActive(m_display_tapjoy, is_tapjoy);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        SaleManager.on_sale_change_event -= on_sale_change_listener;
    }

    protected override void fetch_products()
    {
        m_products = MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremium;
    }

    protected override void fetch_seconds()
    {
        m_seconds = MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(SaleManager.SaleType.GemSale);
    }

    public void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
    {
        // Ignores other sale types. For the gem sale, it re-reads m_seconds from SaleManager.
        if (which_sale != SaleManager.SaleType.GemSale) { return; }

        fetch_seconds();
    }

}
