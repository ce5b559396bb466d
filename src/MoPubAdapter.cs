/*
 * Routes banner, interstitial and rewarded calls to the three MoPub wrappers. initialize stores
 * this object as the static instance, records which of the three IDs AppIDs holds, registers the
 * callback handler on all wrappers and initializes those whose ID exists. Interstitial requests
 * look up a per-placement ID before falling back to the default ID. Two static override methods
 * let other code point a wrapper at a different ID after startup.
 */
using System.Collections;
using UnityEngine;

public sealed class MoPubAdapter : AdWrapperBase, IBanner, IInterstitial, IIncentivized
{
    void IInterstitial.show(string placement_alias)
    {
        string platform_key = string.Empty;
        // The lookup key is the default interstitial ID's name, an underscore and the alias. With
        // name N and alias "menu", "N_menu" is tried; if it is missing or empty, the default
        // interstitial ID is used.
        if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_alias))
        {
            platform_key = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_alias);
        }

        if(!string.IsNullOrEmpty(platform_key))
        {
            GCMoPubInterstitial.request_interstitial(platform_key, false);
        }
        else
        {
            GCMoPubInterstitial.request_interstitial(AppIDs.MoPubInterstitialID, false);
        }
    }

    void IInterstitial.cache(string placement_alias)
    {
        // Same lookup as show, but the request only loads the ad.
        string platform_key = string.Empty;
        if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_alias))
        {
            platform_key = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_alias);
        }
        
        if(!string.IsNullOrEmpty(platform_key))
        {
            GCMoPubInterstitial.request_interstitial(platform_key, true);
        }
        else
        {
            GCMoPubInterstitial.request_interstitial(AppIDs.MoPubInterstitialID, true);
        }
    }

    void IInterstitial.on_pause() { }
    void IInterstitial.on_unpause()
    {
        GCMoPubInterstitial.unpaused();
    }

    void IInterstitial.on_quit() { }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        if(Application.isEditor)
            return false;

        // Besides the editor, banners are refused while NetworkStateManager reports no connection,
        // and the false return tells the caller so.
        if(!NetworkStateManager.isConnected)
            return false;
        
        GCMoPubBanner.create_banner(refresh_frequency_in_sec, position);
        return true;
    }

    void IBanner.disable()
    {
        GCMoPubBanner.destroy_banner();
    }

    void IBanner.show()
    {
        GCMoPubBanner.show_banner();
    }

    void IBanner.hide()
    {
        GCMoPubBanner.hide_banner();
    }

    void IBanner.next()
    {
        GCMoPubBanner.refresh_banner();
    }

    void IIncentivized.show(string placement_alias)
    {
        // The rewarded calls ignore the placement alias; only the cache flag differs between show
        // and cache.
        GCMoPubIncentivized.request_incentivized(false);
    }

    void IIncentivized.cache(string placement_alias)
    {
        GCMoPubIncentivized.request_incentivized(true);
    }

    void IIncentivized.on_pause() { }
    void IIncentivized.on_unpause() { }
    void IIncentivized.on_quit() { }

    public override string get_identity()
    {
        return "MoPub";
    }

    private static MoPubAdapter s_instance = null;
    public override void initialize(string callback_handler)
    {
        if(Application.isEditor)
            return;
        s_instance = this;

        m_banner_available       = AppIDs.has_string_id(ValidAppIDs.MoPubBannerID);
        m_interstitial_available = AppIDs.has_string_id(ValidAppIDs.MoPubInterstitialID);
        m_incentivized_available = AppIDs.has_string_id(ValidAppIDs.MoPubIncentivizedID);

        GCMoPubInterstitial.set_callback_handler(callback_handler);
        GCMoPubIncentivized.set_callback_handler(callback_handler);
        GCMoPubBanner.set_callback_handler(callback_handler);

        if(m_interstitial_available)
        {
            // Saved for the per-placement lookup in show and cache; it stays empty until this
            // runs.
            m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.MoPubInterstitialID);

            GCMoPubInterstitial.init(AppIDs.MoPubInterstitialID);
        }
        else
        {

        }
        
        if(m_banner_available)
        {
            GCMoPubBanner.init(AppIDs.MoPubBannerID);
        }
        else
        {
            
        }

        if(m_incentivized_available)
        {
            GCMoPubIncentivized.init(AppIDs.MoPubIncentivizedID);
        }
        else
        {
            
        }
    }
    
    /// <summary>
    /// Only banners and interstitials flagged as available are released here; rewarded ads get no
    /// teardown.
    /// </summary>
    public override void shutdown()
    {
        if(m_banner_available)
        {
            ((IBanner)this).disable();
        }

        if(m_interstitial_available)
        {
            GCMoPubInterstitial.stop();
            GCMoPubInterstitial.destroy();
        }
    }
    
    public override void enable_test_mode()
    {
    }
    
    public override void create_platform_banner(Hashtable value_table)
    {
    }
    
    public override void create_platform_interstitial(Hashtable value_table)
    {
    }
    
    public override void create_platform_incentivized(Hashtable value_table)
    {
    }


    /// <summary>
    /// Needs initialize to have run outside the editor, because s_instance is only assigned there.
    /// Setting the flag also makes shutdown release the overriding interstitial.
    /// </summary>
    public static void set_mopub_interstitial_override(string interstitial_id)
    {
        s_instance.m_interstitial_available = true;
        GCMoPubInterstitial.init(interstitial_id);
    }

    /// <summary>
    /// Same pattern for banners: marks them available so shutdown disables the banner, then
    /// reinitializes the wrapper with the given ID.
    /// </summary>
    public static void set_mopub_banner_override(string banner_id)
    {
        s_instance.m_banner_available = true;
        GCMoPubBanner.init(banner_id);
    }

    private bool   m_banner_available;
    private bool   m_interstitial_available;
    private bool   m_incentivized_available;
    private string m_interstitial_default_placement = string.Empty;
}
