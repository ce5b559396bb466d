/*
 * Turns a JSON ad profile into an AdSystemProfile. The JSON must be an object with exactly one
 * key, the profile name, whose value is an array of single-key objects. Each of those keys picks a
 * handler that fills global limiter sets, mediation entries or provider ID tables. Limiter arrays
 * are parsed by the same routine for global and per-mediation limits, and an empty entry object
 * makes the whole parse return null.
 */
using System;
using System.Collections;

public class AdSystemProfileParserJSON
{
	public static AdSystemProfile parse(string json_profile_in)
	{
		Hashtable raw_data = JSONUtility.decode_json(json_profile_in) as Hashtable;

		// Null covers both input that does not decode to an object and an object with zero or
		// several top-level keys.
		if(raw_data == null || raw_data.Count != 1)
		{
			return null;
		}
		
		IEnumerator main_data_keys = raw_data.Keys.GetEnumerator();
		
		if(main_data_keys.MoveNext() == false)
		{
			return null;
		}
		
		string profile_name = main_data_keys.Current as string;
		ArrayList profile_data = raw_data[profile_name] as ArrayList;
		AdSystemProfile profile = new AdSystemProfile(profile_name);

		// Only the first key of each entry is read, so {"Mediation": {...}, "ID": {...}} is
		// handled as one of the two only; unknown keys fall to the default case and are skipped.
		foreach(Hashtable profile_entry in profile_data) 
		{
			IEnumerator entry_keys = profile_entry.Keys.GetEnumerator();

			if(!entry_keys.MoveNext())
			{
				return null;
			}
			string entry_name = entry_keys.Current as string;

			switch(entry_name)
			{
				case("GlobalLimiter.Interstitial"):
					profile.m_limiter_interstitial = parse_limiters(profile_entry[entry_name] as ArrayList);
					break;
				case("GlobalLimiter.Incentivized"):
					profile.m_limiter_incentivized = parse_limiters(profile_entry[entry_name] as ArrayList);
					break;
				case("GlobalLimiter.OfferWall"):
					profile.m_limiter_offerwall = parse_limiters(profile_entry[entry_name] as ArrayList);
					break;
				case("GlobalLimiter.Banner"):
					profile.m_limiter_banner = parse_limiters(profile_entry[entry_name] as ArrayList);
					break;
				case("Mediation"):
					parse_mediation(profile, profile_entry[entry_name] as Hashtable);
					break;
				case("ID"):
					parse_id(profile, profile_entry[entry_name] as Hashtable);
					break;
				default:
					break;
			}			
		}

		return profile;
	}

	static void parse_mediation(AdSystemProfile profile, Hashtable data)
	{
		AdMediation mediation = new AdMediation();
		// The mediation is added to the profile before its fields are filled; later assignments
		// still show in the profile because the same object is referenced.
		profile.add_mediation(mediation);
		
		IEnumerator data_keys = data.Keys.GetEnumerator();
		while(data_keys.MoveNext()) {
			string key = data_keys.Current as string;
			
			if(key == "ServiceType") {
				string type = data[key] as string;
				// A ServiceType string that matches none of these leaves m_type at its default.
				if(type == "Interstitial") {
					mediation.m_type = AdMediation.ServiceType.Interstitial;
				}
				else if(type == "Incentivized") {
					mediation.m_type = AdMediation.ServiceType.Incentivized;
				}
				else if(type == "OfferWall") {
					mediation.m_type = AdMediation.ServiceType.OfferWall;
				}
				else if(type == "Banner") {
					mediation.m_type = AdMediation.ServiceType.Banner;
				}
				else if(type == "MoreGames") {
					mediation.m_type = AdMediation.ServiceType.MoreGames;
				}
			}
			
			else if(key == "PlacementAlias") {
				mediation.m_placement_alias = data[key] as string;
			}
			
			else if(key == "Limiter") {
				mediation.m_limiter = parse_limiters(data[key] as ArrayList);
			}
			
			else if(key == "Providers") {
				parse_providers(mediation, data[key] as Hashtable);
			}
		}
	}

	static void parse_id(AdSystemProfile profile, Hashtable data) {
		AdProviderInfo info = new AdProviderInfo();
		profile.add_provider_info(info);
		
		IEnumerator data_keys = data.Keys.GetEnumerator();
		while(data_keys.MoveNext()) {
			string key = data_keys.Current as string;
			// Every key other than Provider is stored as an ID under its own name, and non-string
			// values are stored as null.
			string data_string = data[key] as string;
			if(key == "Provider") {
				info.m_name = data_string;
			}
			else {
				info.m_ids.Add(key, data_string);
			}
		}
	}

	static void parse_providers(AdMediation mediation, Hashtable data) {
		IEnumerator data_keys = data.Keys.GetEnumerator();
		while(data_keys.MoveNext()) {
			// Each key under Providers becomes one provider named by that key, with settings taken
			// from its nested object.
			AdProvider provider = new AdProvider();
			mediation.add_provider(provider);
			
			string key = data_keys.Current as string;
			provider.m_provider = key;
			parse_provider_properties(provider, data[key] as Hashtable);
		}
	}

	static void parse_provider_properties(AdProvider provider, Hashtable data) {
		IEnumerator data_keys = data.Keys.GetEnumerator();
		while(data_keys.MoveNext()) {
			string key = data_keys.Current as string;
			if(key == "Priority") {
				// The cast needs the decoded value to be a boxed double; Convert.ToInt32 then
				// rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4.
				provider.m_priority = Convert.ToInt32((double)data[key]);
			}
			else if(key == "PlacementID") {
				provider.m_placement_id = data[key] as string;
			}
			else if(key == "Params") {
				provider.m_params = data[key] as string;
			}	
		}
	}

	static AdLimiterSet parse_limiters(ArrayList data)
	{
		AdLimiterSet new_limiter_set = new AdLimiterSet();
		
		foreach(Hashtable limiter_in in data)
		{
			IEnumerator limiter_keys = limiter_in.Keys.GetEnumerator();
			
			// An empty limiter object makes the whole set null, discarding limiters already parsed
			// from this array.
			if(limiter_keys.MoveNext() == false)
			{
				return null;
			}

			AdLimiter limiter = null;
			string limiter_key = limiter_keys.Current as string;

			switch(limiter_key)
			{
				case("Skip"):
					limiter = new AdLimiterSkip();
					break;
				case("Timeout"):
					limiter = new AdLimiterTimeout();
					break;
				case("MaxPerPeriod"):
					limiter = new AdLimiterMaxPerPeriod();
					break;
				case("IgnoreGlobal"):
					limiter = new AdLimiterIgnoreGlobal();
					break;
				case("HasInternet"):
					limiter = new AdLimiterHasInternet();
					break;
				default:
					break;
			}
			
			// Unrecognised limiter names are dropped; recognised ones read their own parameters
			// from the nested object before being added.
			if(limiter != null)
			{
				limiter.parse_parameters(limiter_in[limiter_key] as Hashtable);
				new_limiter_set.add_limiter(limiter);
			}
		}
		
		return new_limiter_set;
	}
}
