using System.Collections;
using UnityEngine;

public sealed class SampleAdapter : AdWrapperBase, IBanner, IInterstitial
{
    void IInterstitial.show(string placement_alias)
    {
        // Insert Sample Ad Request Here
        // As soon as an ad is shown, the application should call did_show_interstitial(placement_alias) to know the ad was shown.
    }

    void IInterstitial.cache(string placement_alias)
    {
        // Insert Sample Ad Cache Request Here
        // As soon as an ad is cached, the application should call did_load_interstitial(placement_alias) to know a new ad has been cached.
    }

    void IInterstitial.on_pause() { }
    void IInterstitial.on_unpause() { }
    void IInterstitial.on_quit() { }

    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        // Insert Sample Banner Creation Here
        // This could be checking against an id, then create the banner, or launch a tool to start processing
        // the platform's banner.
        // Keep in mind, as soon as a banner is available to be shown, the application should call
        // did_load_banner() to be able to let any loaded listeners know that the banner is ready to go.

        return true;
    }

    void IBanner.disable()
    {
        // Insert Sample Banner Destruction Here
    }

    void IBanner.show()
    {
        // Insert Sample Banner Show Here
    }

    void IBanner.hide()
    {
        // Insert Sample Banner Hide Here
    }

    void IBanner.next()
    {
        // Insert Sample Banner Refresh Here
    }

    public override string get_identity()
    {
        return "SampleAdapter";
    }
    
    public override void initialize(string callback_handler)
    {
        // Insert your network's initialization code here.
        // Most aggregators should have some sort of initialization step that needs to be called first.

        // Each Custom function should be implmented in its own file and set to the target
        // object so items like loading or impression requests can be sent back via SendMessage

        // If your network's sdk has a logging method, it should be turned on during the startup
        // process, or at least somewhere near the beginning of the appliation.
    }
    
    public override void shutdown()
    {
        // Insert your network's shutdown code here.
        // This is generally cleaning up and memory remaining for your application.
    }
    
    public override void enable_test_mode()
    {
        // Insert your network's test mode code here
    }
    
    public override void create_platform_banner(Hashtable value_table)
    {
        // Insert your network's banner creation code here if you don't want to
        // use the IBanner interface to bind via string data
    }
    
    public override void create_platform_interstitial(Hashtable value_table)
    {
        // Insert your network's interstitial creation code here if you don't want to
        // use the IInterstitial interface to bind via string data
    }
}
