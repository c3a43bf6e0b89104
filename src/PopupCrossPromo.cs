/*
 * Cross-promotion popup that displays CrossPromo's texture at pixel-perfect size. Both buttons
 * dismiss first. Download falls back to the no-internet popup when offline.
 */
using UnityEngine;

public class PopupCrossPromo : PopupBase
{
    [SerializeField]
    private UITexture   m_cross_promo_texture;

    public void on_decline_click()
    {
        dismiss();
        CrossPromo.decline();
    }

    public void on_download_click()
    {
        dismiss();
        if (NetworkStateManager.isConnected)
        { CrossPromo.download(); }
        else
        { MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show(); }
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        m_cross_promo_texture.mainTexture = CrossPromo.PopupTexture;
        m_cross_promo_texture.MakePixelPerfect();
    }
}
