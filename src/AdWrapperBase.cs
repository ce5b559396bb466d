/*
 * Base type for ad network adapters: a ScriptableObject whose virtual hooks do nothing by default,
 * so subclasses override only what their network supports; get_identity returns "undefined" unless
 * overridden.
 */
using System.Collections;
using UnityEngine;

public class AdWrapperBase : ScriptableObject
{
    public virtual string get_identity()
    {
        return "undefined";
    }

    public virtual void initialize(string callback_handler)
    {

    }

    public virtual void shutdown()
    {

    }
    
    public virtual void enable_test_mode()
    {

    }
    
    public virtual void create_platform_banner(Hashtable value_table)
    {

    }
    
    public virtual void create_platform_interstitial(Hashtable value_table)
    {

    }
    
    public virtual void create_platform_incentivized(Hashtable value_table)
    {
    }
}
