/*
 * Routes banner and interstitial calls to GCAdMobBanner and GCAdMobInterstitial. initialize starts
 * each wrapper only when AppIDs holds its ID and remembers which ones it started, so shutdown
 * tears down only those. In the editor nothing is started, and banner enable reports failure.
 */
using System.Collections;
using UnityEngine;

public sealed class AdMobAdapter : AdWrapperBase, IBanner, IInterstitial
{
    void IInterstitial.show(string placement_alias)
    {
        // show and cache use the same request call: false displays an ad and true only loads one
        // ahead of time.
        GCAdMobInterstitial.request_interstitial(false);
    }

    void IInterstitial.cache(string placement_alias)
    {
        GCAdMobInterstitial.request_interstitial(true);
    }

    void IInterstitial.on_pause() { }
    void IInterstitial.on_unpause()
    {
        GCAdMobInterstitial.unpaused();
    }

    void IInterstitial.on_quit() { }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        // Returning false tells the caller that no banner was created, since the native wrapper is
        // not used inside the editor.
        if(Application.isEditor)
            return false;

        GCAdMobBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCAdMobBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCAdMobBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCAdMobBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCAdMobBanner.refresh_banner();
    }

    public override string get_identity()
    {
        return "AdMob";
    }

    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
            return;

        // For example, a project with only an interstitial ID leaves banners uninitialized, and
        // shutdown then skips destroying them.
        m_banners_available       = AppIDs.has_string_id(ValidAppIDs.AdMobID);
        m_interstitials_available = AppIDs.has_string_id(ValidAppIDs.AdMobInterstitialId);

        if(m_banners_available)
        {
            GCAdMobBanner.init(AppIDs.AdMobID);
            GCAdMobBanner.set_callback_handler(callback_handler);
            GCAdMobBanner.use_smart_banners(m_use_smart_banners);
        }
        else
        {
        }
        
        if(m_interstitials_available)
        {
            GCAdMobInterstitial.init(AppIDs.AdMobInterstitialId);
            GCAdMobInterstitial.set_callback_handler(callback_handler);
        }
        else
        {
        }

        m_initialized = true;
    }

    public override void shutdown()
    {
        // m_initialized stays false when initialize returned early in the editor, so shutdown has
        // nothing to release there.
        if(!m_initialized || Application.isEditor)
            return;

        if(m_banners_available)
        {
            ((IBanner)this).disable();
        }

        if(m_interstitials_available)
        {
            GCAdMobInterstitial.stop();
            GCAdMobInterstitial.destroy();
        }
    }

    public override void enable_test_mode()
    {
        GCAdMobInterstitial.enable_test_mode();
    }

    public override void create_platform_banner(Hashtable value_table)
    {
        GCAdMobBanner.create_platform_banner(value_table);
    }

    public override void create_platform_interstitial(Hashtable value_table)
    {
        GCAdMobInterstitial.create_platform_interstitial(value_table);
    }

    private bool m_banners_available;
    private bool m_interstitials_available;
    private bool m_initialized;
    /// <summary>
    /// Serialized, so it can be set per asset in the inspector; initialize passes it to the banner
    /// wrapper.
    /// </summary>
    [SerializeField] private bool m_use_smart_banners = true;
}
