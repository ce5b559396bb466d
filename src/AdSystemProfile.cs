using System.Collections.Generic;

/// <summary>
/// Defines a provider (vendor) for ad services, as well as mediation 
/// priority and format parameters. Useful for parsing an ad profile.
/// </summary>
public class AdProvider 
{
	/// <summary>
	/// The name of the provider (Example: "Chartboost")
	/// </summary>
	public string m_provider;
	
	/// <summary>
	/// The mediation priority of the given provider
	/// </summary>
	public int m_priority = 0;
	
	/// <summary>
	/// The specific media placement ID (Example: the UUID for a Placement)
	/// </summary>
	public string m_placement_id;
	
	/// <summary>
	/// JSON arguments in form:
	/// {"KEY":"VAL"}
	/// </summary>
	public string m_params;
};

/// <summary>
/// Defines a generic ad service connection (interstitial, offerwall, or more 
/// games). Contains a list of AdProviders (vendors) with priorities which
/// allows an ad system to provide a mediated ad service from those providers 
/// based on priority.
/// For example, an Interstitial service mediates the availability of ads from
/// multiple providers, and always returns the highest priority provider with an
/// available ad.
/// More games allows the availability of any and all ads from any
/// active provider at a given placement alias, and thus always returns the first
/// available provider (or null, if none are available)
/// </summary>
public class AdMediation
{
	public enum ServiceType
	{
		Interstitial,
		OfferWall,
		MoreGames,
		Banner,
		Incentivized
	};

	public ServiceType m_type;
	public string m_placement_alias = string.Empty;
	public AdLimiterSet m_limiter = null;
	public List<AdProvider> m_list_providers = new List<AdProvider>();
	
	public int m_curr_priority = int.MaxValue;	
	private System.Random m_rng = new System.Random();

	public string get_placement_alias()
	{
		return m_placement_alias;
	}

	public void add_provider(AdProvider provider)
	{
		m_list_providers.Add (provider);
	}
	
	public bool is_match(string placement_alias, AdMediation.ServiceType type)
	{
		return (placement_alias == m_placement_alias && type == m_type);
	}
	
	public int get_highest_priority()
	{
		return get_next_highest_priority (int.MaxValue);
	}
	
	public int get_next_highest_priority(int priority_in)
	{
		int priority_return = -1;

		foreach(AdProvider provider in m_list_providers)
		{
			if(provider.m_priority > priority_return && provider.m_priority < priority_in)
			{
				priority_return = provider.m_priority;
			}
		}
		
		return priority_return;
	}
	
	public AdProvider get_provider(int priority_in)
	{
		int match_count = 0;		
		m_curr_priority = priority_in;

		foreach(AdProvider provider in m_list_providers)
		{
			if(provider.m_priority == priority_in)
			{
				match_count++;
			}
		}
		
		if(match_count == 0)
		{
			return null;
		}

		//randomize between providers of equal priority
		double roll         = m_rng.NextDouble();
		double probability  = (1.0/match_count);
		
		foreach(AdProvider provider in m_list_providers)
		{
			if(provider.m_priority == priority_in)
			{
				roll -= probability;
				
				if(roll <= 0)
				{
					return provider;
				}
			}
		}

		return null;
	}
	
	public int get_curr_priority()
	{
		return m_curr_priority;
	}
	
	public AdProvider get_first_provider()
	{
		return get_provider (get_highest_priority ());
	}
	
	public AdProvider get_next_provider()
	{
		//try to get next highest priority
		AdProvider cycle_provider = get_provider (get_next_highest_priority (m_curr_priority));
		
		//return the cycle provider, which might be null
		return cycle_provider;
	}
};

/// <summary>
/// An ad profile that is ingested by the ad system manager
/// in order to mediate ad services and provider priorities 
/// </summary>
public class AdSystemProfile
{
	private string m_name = string.Empty;

	private List<AdMediation> m_mediations       = new List<AdMediation>();
	private List<AdProviderInfo> m_provider_info = new List<AdProviderInfo>();

	public AdSystemProfile(string name_in)
	{
		m_name = name_in;
	}

	public string Name
	{
		get
		{
			return m_name;
		}
	}
	
	public void add_mediation(AdMediation mediation)
	{
		m_mediations.Add (mediation);
	}
	
	public void add_provider_info(AdProviderInfo info)
	{
		m_provider_info.Add (info);
	}
	
	public Dictionary<string,string> get_provider_info(string provider_name)
	{
		foreach(AdProviderInfo provider_info in m_provider_info)
		{
			if(provider_info.m_name == provider_name)
			{	
				return provider_info.m_ids;
			}
		}
		
		return null;
	}

	public bool is_provider_active(string provider_name)
	{
		return (get_provider_info (provider_name) != null);
	}

	public AdMediation get_mediation(string placement_alias, AdMediation.ServiceType type)
	{
		AdLimiterSet service_limiter = null;

		switch(type)
		{
			case AdMediation.ServiceType.Banner:
				service_limiter = m_limiter_banner;
				break;
			case AdMediation.ServiceType.Interstitial:
				service_limiter = m_limiter_interstitial;
				break;
			case AdMediation.ServiceType.Incentivized:
				service_limiter = m_limiter_incentivized;
				break;
			case AdMediation.ServiceType.OfferWall:
				service_limiter = m_limiter_offerwall;
				break;
			default:
				break;
		}

		foreach(AdMediation mediation in m_mediations)
		{
			if(mediation.is_match(placement_alias, type))
			{
				if(mediation.m_limiter == null || mediation.m_limiter.should_show(service_limiter))
				{
					return mediation;
				}
			}
		}
		
		return null;
	}

	public AdLimiterSet m_limiter_interstitial    = null;
	public AdLimiterSet m_limiter_incentivized    = null;
	public AdLimiterSet m_limiter_offerwall       = null;
	public AdLimiterSet m_limiter_banner          = null;
};

/// <summary>
/// A utility class for associating a provider name with an ID  
/// </summary>
public class AdProviderInfo
{
	public string m_name                       = string.Empty;
	public Dictionary<string, string> m_ids    = null;
	
	public AdProviderInfo()
	{
		m_name = string.Empty;
		m_ids  = new Dictionary<string, string>();
	}
}
