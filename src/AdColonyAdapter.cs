/*
 * Adapts the AdColony rewarded-video wrapper GCAdColonyIncentivized to the incentivized interface.
 * initialize registers the callback handler, turns on logging and starts the SDK with the app and
 * zone IDs; only after that does show build a request table and hand it over. Banner,
 * interstitial, caching and lifecycle hooks do nothing.
 */
using System.Collections;

public sealed class AdColonyAdapter : AdWrapperBase, IIncentivized
{
    void IIncentivized.show(string placement_alias)
    {
        // Requests made before initialize are dropped. The flag is static, so it is shared by
        // every instance of this adapter.
        if(!s_initialized)
            return;

        Hashtable value_table = new Hashtable();
        value_table["PLACEMENT_ID"] = placement_alias;
        value_table["GC_PLATFORM_NAME"] = get_identity();
        value_table["GC_ZONE_ID"] = AppIDs.AdColonyV4VZoneID;
        GCAdColonyIncentivized.show_incentivized(value_table);
    }

    void IIncentivized.cache(string placement_alias)
    {
    }

    void IIncentivized.on_pause() { }
    void IIncentivized.on_unpause() { }
    void IIncentivized.on_quit() { }

    public override string get_identity()
    {
        return "AdColony";
    }
    
    public override void initialize(string callback_handler)
    {
        GCAdColonyIncentivized.set_callback_handler(callback_handler);
        GCAdColonyIncentivized.enable_logging();
    
        GCAdColonyIncentivized.init(AppIDs.AdColonyAppID, AppIDs.AdColonyV4VZoneID);
        s_initialized = true;
    }
    
    public override void shutdown()
    {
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
        // Writes the zone ID into the caller's own table, overwriting any GC_ZONE_ID already
        // there, before forwarding it.
        value_table["GC_ZONE_ID"] = AppIDs.AdColonyV4VZoneID;
        GCAdColonyIncentivized.create_platform_incentivized(value_table);
    }

    private static bool s_initialized = false;
}
