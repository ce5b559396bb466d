using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// struct containing metadata about the reward
/// </summary>
public struct RewardGrantedInfo
{
	/// <summary>
	/// The AdSDK that granted this reward
	/// </summary>
	public readonly string m_provider_name;
	
	/// <summary>
	/// The amount of the reward
	/// </summary>
	public readonly int m_reward_amount;
	
	/// <summary>
	/// The placement that was shown
	/// </summary>
	public readonly string m_placement_id;
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="provider_name">the AdSDK that granted this reward</param>
	/// <param name="reward_amount">the amount of the reward</param>
	/// <param name="placement_id">the placement that was shown</param>
	public RewardGrantedInfo(string provider_name, int reward_amount, string placement_id)
	{
		m_provider_name = provider_name;
		m_reward_amount = reward_amount;
		m_placement_id  = placement_id;
	}
}

/// <summary>
/// struct containing metadata about a reward failure
/// </summary>
public struct RewardFailedInfo
{
	/// <summary>
	/// The AdSDK that failed this reward
	/// </summary>
	public readonly string m_provider_name;
	
	/// <summary>
	/// The error message for this failure
	/// </summary>
	public readonly string m_error_message;
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="provider_name">the AdSDK that failed to grant this reward</param>
	/// <param name="error_message">the error message for this failure</param>
	public RewardFailedInfo(string provider_name, string error_message)
	{
		m_provider_name = provider_name;
		m_error_message = error_message;
	}
}

public class AdSystemCore : UnityEngine.MonoBehaviour 
{
    // Keys for extra data in the JSON string sent to rewardGranted and rewardFailed
    public const string JSON_REWARD_AMOUNT_KEY         = "REWARD_AMOUNT";
    public const string JSON_REWARD_FAILED_MESSAGE_KEY = "REWARD_FAILED_MESSAGE";
    public const string JSON_PROVIDER_NAME_KEY         = "PROVIDER_NAME";

	public delegate void RewardGrantedAction(ref RewardGrantedInfo  info);
	public delegate void RewardFailedAction(ref RewardFailedInfo info);
	
	private const float MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT    = 20;
	private const int   SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL      = 5;
	
	private ReadOnlyCollection<AdWrapperBase>	m_list_sdks;
	
	private AdSystemProfile								m_curr_profile;
	
	private bool										m_test_mode;
	
	private AdProvider									m_banner_provider;
	private AdMediation									m_banner_mediation;
	private IBanner										m_banner_interface;
	private string										m_curr_profile_json = string.Empty;
	private Dictionary<string,string>					m_profiles = new Dictionary<string,string> ();
	private AdSystemBannerPosition						m_curr_position;
	private bool										m_banner_shown		= false;
    private bool                                        m_banner_shown_internal = true;
	
	private AdProvider									m_incentivized_provider;
	private bool										m_incentivized_is_active;
	private static AdMediation							s_incentivized_mediation = null;
	
	private AdProvider									m_interstitial_provider;
	private static AdMediation							s_interstitial_mediation = null;
	private bool										m_interstitial_is_active;
	private static bool                                 QuitOnInterstitial {get; set;}
	private static DateTime                             QuitTime {get; set;}
	private string                                      QUIT_GAME_INTERSTITIAL_PLACEMENT = "games_exit";
	private bool                                        m_quitting_timer_running;

	#region Events
	#region Banner

	/// <summary>
	/// Delegate for the events when a banner has loaded, clicked
	/// </summary>
	private static event Action banner_loaded_event;
	public static event Action OnBannerLoadedEvent
	{
		add
		{
			AdSystemCore.banner_loaded_event += value;
		}
		remove	
		{
			AdSystemCore.banner_loaded_event -= value;
		}
	}
	
	/// <summary>
	/// Delegate for the banner clicked event.
	/// </summary>
	private static event Action banner_clicked_event;
	public static event Action OnBannerClickedEvent
	{
		add
		{
			AdSystemCore.banner_clicked_event += value;
		}
		remove	
		{
			AdSystemCore.banner_clicked_event -= value;
		}
	}
	#endregion

	#region Incentivized
	/// <summary>
	/// Delegate for the rewardGranted event.
	/// </summary>
	private static event RewardGrantedAction s_reward_granted_event;
	public  event RewardGrantedAction OnRewardGrantedEvent
	{
		add
		{
			AdSystemCore.s_reward_granted_event += value;
		}
		remove	
		{
			AdSystemCore.s_reward_granted_event -= value;
		}
	}
	
	/// <summary>
	/// Delegate for the rewardFailedToGrant event.
	/// </summary>
	private static event RewardFailedAction s_reward_failed_to_grant_event;
	public  event RewardFailedAction OnRewardFailedToGrantEvent
	{
		add
		{
			AdSystemCore.s_reward_failed_to_grant_event += value;
		}
		remove	
		{
			AdSystemCore.s_reward_failed_to_grant_event -= value;
		}
	}
	
	/// <summary>
	/// Delegate for the incentivized events.
	/// </summary>
	private static event Action incentivized_failed_event;
	private static event Action incentivized_displayed_event;
	private static event Action incentivized_dismissed_event;
	public  event Action OnIncentivizedFailedEvent
	{
		add
		{
			AdSystemCore.incentivized_failed_event += value;
		}
		remove	
		{
			AdSystemCore.incentivized_failed_event -= value;
		}
	}
	public  event Action OnIncentivizedDisplayedEvent
	{
		add
		{
			AdSystemCore.incentivized_displayed_event += value;
		}
		remove	
		{
			AdSystemCore.incentivized_displayed_event -= value;
		}
	}
	public  event Action OnIncentivizedDismissedEvent
	{
		add
		{
			AdSystemCore.incentivized_dismissed_event += value;
		}
		remove	
		{
			AdSystemCore.incentivized_dismissed_event -= value;
		}
	}
	#endregion

	#region Interstitial

	/// <summary>
	/// Delegate for the Interstitial events.
	/// </summary>
	private static event Action interstitial_failed_event;
	private static event Action interstitial_displayed_event;
	private static event Action interstitial_dismissed_event;
	private static event Action interstitial_quit_cancelled_event;
	public event Action OnInterstitialFailedEvent
	{
		add
		{
			AdSystemCore.interstitial_failed_event += value;
		}
		remove	
		{
			AdSystemCore.interstitial_failed_event -= value;
		}
	}
	public event Action OnInterstitialDisplayedEvent
	{
		add
		{
			AdSystemCore.interstitial_displayed_event += value;
		}
		remove	
		{
			AdSystemCore.interstitial_displayed_event -= value;
		}
	}
	public event Action OnInterstitialDismissedEvent
	{
		add
		{
			AdSystemCore.interstitial_dismissed_event += value;
		}
		remove	
		{
			AdSystemCore.interstitial_dismissed_event -= value;
		}
	}
	public event Action OnInterstitialQuitCancelledEvent
	{
		add
		{
			AdSystemCore.interstitial_quit_cancelled_event += value;
		}
		remove	
		{
			AdSystemCore.interstitial_quit_cancelled_event -= value;
		}
	}

	#endregion
	#endregion

	#region Setup & Profile Management

	public void Awake()
	{
		add_profiles();
		init_sdks ();
		init_banners ();
		init_interstitials ();
		init_incentivized ();
		
		SessionManager.OnApplicationQuitEvent += on_application_quit_event_listener;
	}
	
	/// <summary>
	/// Loads the new profile.
	/// </summary>
	/// <param name='json_profile_in'>
	/// A JSON string containing the profile data to load
	/// </param>
	public void load_profile(string json_profile_in)
	{
		//ignore if the same profile is re-reported
		if (json_profile_in == m_curr_profile_json)
		{
			return;
		}
		
		uninit_profile ();
		m_curr_profile_json = json_profile_in;
		m_curr_profile = AdSystemProfileParserJSON.parse (json_profile_in);
	}
	
	private void init_sdks()
	{
		m_list_sdks = AdSystemConfig.AdSDKs;
		
		foreach (AdWrapperBase curr_sdk in m_list_sdks)
		{
			curr_sdk.initialize(gameObject.name);
			
			if (m_test_mode)
			{
				curr_sdk.enable_test_mode();
			}
		}
	}
	
	private void uninit_profile()
	{
		disable_banner ();
		m_curr_profile = null;
	}
	
	private void add_profiles()
	{
		UnityEngine.Object[] textAssets = Resources.LoadAll ("AdProfiles", typeof(TextAsset));
		foreach(TextAsset textAsset in textAssets)
		{
			if(textAsset == null)
			{
				continue;
			}
			remove_profile(textAsset.name);
			m_profiles.Add (textAsset.name, textAsset.text);
		}
	}
	
	private void remove_profile(string profile_name)
	{
		if (m_profiles.ContainsKey(profile_name))
		{
			m_profiles.Remove(profile_name);
		}
	}
	
	/// <summary>
	/// Load the specified profile if it's available.
	/// </summary>
	/// <param name="profile_name">The name of the profile to be loaded</param>
	public bool request_profile(string profile_name)
	{
		if(!m_profiles.ContainsKey (profile_name))
		{
			return false;
		}
		
		load_profile(m_profiles[profile_name]);
		return true;
	}

	/// <summary>
	/// Sets whether everything should be in testing mode or live
	/// </summary>
	/// <param name='status'>
	/// if true, uses test-only mode. If false, goes to live production.
	/// </param>
	public void enable_test_mode(bool status)
	{
		m_test_mode = status;

		//the SDKs were initialized on Awake, so apply test mode to them now
		if (m_test_mode && m_list_sdks != null)
		{
			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				curr_sdk.enable_test_mode();
			}
		}
	}
	
	private void on_application_quit_event_listener()
	{
		//cancel profile to inactivate banners
		uninit_profile();
	}
	#endregion
	
	#region Banner Management
	
	/// <summary>
	/// Creates a new banner from the given JSON config (either create a new
	/// banner or reconfigure an existing one)
	/// </summary>
	/// <param name='json'>
	/// The JSON, in the format
	/// {
	/// 	"platform": "banner"
	///  	".", ".",
	///  	    "SDKName":"sdk_name",
	///     "banner_type":"rect"/"bannertype_rect"/rectangle",
	///     "banner_position" : "top_edge,right_edge/top_right/bottom_left/...",
	///     "ad_width":"x",
	///     "ad_height":"y",
	///     "banner_timer":"0"/"1"/"true"/"false",
	///     "banner_refresh_rate":"x",
	/// }
	/// </param>
	public void request_banner(string json)
	{
		Hashtable data = JSONUtility.decode_json(json) as Hashtable;
		string platformName = data["GC_PLATFORM_NAME"] as string;
		data["PLACEMENT_ID"] = m_banner_provider.m_placement_id;
		
		foreach (AdWrapperBase curr_sdk in m_list_sdks)
		{
			if (curr_sdk.get_identity().Equals(platformName))
			{
				curr_sdk.create_platform_banner(data);
			}
		}
	}
	#endregion Banner Management
	#region Banner Library Interface
	
	/// <summary>
	/// Pre-initializes banners so that they can be instantly displayed when they are first enabled.
	/// </summary>
	public void init_banners()
	{
		NetworkStateManager.OnConnectedEvent += on_connected_event_listener;
	}
	
	private void on_connected_event_listener(bool connected)
	{
		reset_banner_priority_cycle ();
	}
	
	/// <summary>
	/// Resets the banner priority cycle and immediately shows the new banner.
	/// </summary>
	public void reset_banner_priority_cycle()
	{
		if(m_banner_mediation == null)
		{
			return;
		}

		//store local copies of reset data
		string lastPlacementAlias = m_banner_mediation.get_placement_alias ();
		AdSystemBannerPosition lastPosition = m_curr_position;
		bool lastShown = m_banner_shown;

		//disable this banner to prepare for reset
		disable_banner();

		//set up the banner from the beginning
		enable_banner(lastPlacementAlias, lastPosition);

		//check to see if the banner needs to be shown
		if(lastShown)
		{
			show_banner();
		}
		else
		{
			hide_banner();
		}
	}
	
	/// <summary>
	/// Enables the banner with the given placement_alias and position.
	/// </summary>
	/// <param name='placement_alias'>
	/// The alias to use as the placement. Must be defined in the current profile
	/// </param>
	/// <param name='position'>
	/// Screen position: top, bottom, left, right, etc.
	/// </param>
	public bool enable_banner(string placement_alias, AdSystemBannerPosition position)
	{
		if(m_curr_profile == null)
		{
			return false;
		}
		
		//find the provider & params in the profile
		m_banner_mediation = m_curr_profile.get_mediation (placement_alias, AdMediation.ServiceType.Banner);
		if(m_banner_mediation == null)
		{
			return false;
		}
		
		AdProvider provider = m_banner_mediation.get_first_provider ();
		m_curr_position = position;
		
		if(provider == null)
		{
			return false;
		}
		
		//find the sdk instance from the given provider
		foreach (AdWrapperBase curr_sdk in m_list_sdks)
		{
			if(!(curr_sdk is IBanner) || curr_sdk.get_identity() != provider.m_provider)
			{
				continue;
			}
			
			//if provider and SDK instance are the same, don't do anything to the banner except cycle it
			if(m_banner_provider == provider && m_banner_interface == (curr_sdk as IBanner))
			{
				next_banner();
			}
			else
			{
				//initialize the new banner
				m_banner_provider  = provider;
				m_banner_interface = curr_sdk as IBanner;

				if (!m_banner_interface.enable(AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
				{
					//if the banner fails to enable, try the next one
					return try_next_banner();
				}
			}
			
			//show or hide the banner depending on the current show state
			if (m_banner_shown)
			{
				show_banner();
			}
			else
			{
				hide_banner();
			}
			
			return true;
		}
		
		return false;
	}

	private bool try_next_banner()
	{
		//try to initialize the next banner
		if (m_banner_mediation == null)
		{
			return false;
		}
		
		m_banner_provider = m_banner_mediation.get_next_provider ();
		if (m_banner_provider == null)
		{
			return false;
		}
		
		foreach (AdWrapperBase curr_sdk in m_list_sdks)
		{
			if(!(curr_sdk is IBanner) || curr_sdk.get_identity() != m_banner_provider.m_provider)
			{
				continue;
			}
			
			m_banner_interface = curr_sdk as IBanner;
			
			if (!m_banner_interface.enable(AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
			{
				return try_next_banner();
			}

			//show or hide the banner depending on the current show state
			if (m_banner_shown)
			{
				show_banner();
			}
			else
			{
				hide_banner();
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Disables the banner.
	/// </summary>
	public void disable_banner()
	{
		if(m_banner_provider != null && m_banner_interface != null)
		{
			m_banner_interface.disable();
			
			//clear state
			m_banner_provider  = null;
			m_banner_mediation = null;
			m_banner_interface = null;
		}
	}
	
	/// <summary>
	/// show the current banner
	/// </summary>
	public void show_banner()
	{
		m_banner_shown = true;
		resolve_banner_visibility();
	}
	
	/// <summary>
	/// hide the current banner
	/// </summary>
	public void hide_banner()
	{
		m_banner_shown = false;
		resolve_banner_visibility();
	}

	/// <summary>
	/// show the current banner
	/// </summary>
	public void show_banner_internal()
	{
		m_banner_shown_internal = true;
		resolve_banner_visibility();
	}
	
	/// <summary>
	/// hide the current banner
	/// </summary>
	public void hide_banner_internal()
	{
		m_banner_shown_internal = false;
		resolve_banner_visibility();
	}

	public void resolve_banner_visibility()
	{
		if ( m_banner_interface == null )
		{
			return;
		}
		if ( m_banner_shown && m_banner_shown_internal )
		{
			m_banner_interface.show();
		}
		else
		{
			m_banner_interface.hide();
		}
	}
	
	/// <summary>
	/// Advance to the next banner or stop showing the current banner on the screen 
	/// depending on the cycle settings
	/// </summary>
	public void next_banner()
	{
		if(m_banner_interface != null)
		{
			m_banner_interface.next();
		}
	}
	
	private void track_banner_metrics(string provider_and_placement, string action_type)
	{
		if(string.IsNullOrEmpty(provider_and_placement) 
			|| string.IsNullOrEmpty (action_type))
		{
			return;
		}
		
		string[] parsed_strs = provider_and_placement.Split(new char[] {'_'});
		if (parsed_strs.Length > 0){
			MetricEventData metricsEventData = new MetricEventData(action_type, 
				"Ads", 
				"Banner", 
				new Dictionary<string, string> {
					{"Provider", parsed_strs[0]}
				});
			Metrics.track_event(metricsEventData);
		}
	}
	
	#region Banner Delegates from AdSDKs
		/// <summary>
		/// Calls this method when failed to load banner
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void failedToLoadBanner(string provider_and_placement)
		{
			if (m_banner_interface != null)
			{
				m_banner_interface.disable();
			}

			try_next_banner();
			
			track_banner_metrics(provider_and_placement, "FailedToLoad");
		}
		
		/// <summary>
		/// Calls this method when the user has dismissed the banner and
		/// application focus has been returned to the game. Game may resume.
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void closedBanner(string provider_and_placement)
		{
			track_banner_metrics(provider_and_placement, "Dismissed");
		}
		
		/// <summary>
		/// Calls this method when banner is displayed and active
		/// on the screen.
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void displayedBanner(string provider_and_placement)
		{
		}
		
		/// <summary>
		/// Calls this method when user has clicked on an ad triggering follow up events: 
		/// willPresentModalView or bannerLeavingApplication.
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void clickedBanner(string provider_and_placement)
		{
			if (banner_clicked_event != null)
			{
				banner_clicked_event();
			}

			track_banner_metrics(provider_and_placement, "Pressed");
		}
		
		/// <summary>
		/// Calls this method when banner is loaded.
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void loadedBanner(string provider_and_placement)
		{
			resolve_banner_visibility ();

			if (banner_loaded_event != null)
			{
				banner_loaded_event();
			}

			if(m_banner_shown)
			{
				track_banner_metrics(provider_and_placement, "Displayed");
			}
		}
		
		/// <summary>
		/// Calls this method when user triggered a click that results in what user
		/// perceives as the game leaving.
		/// </summary>
		///	<param name="provider_and_placement">first part of the incentivized id = provider, the last part is the unique incentivized id</param>
		public void bannerLeavingApplication(string provider_and_placement)
		{
		}
	#endregion
	#endregion

	#region Incentivized Management
        /// <summary>
        /// Create a new incentivized ad from the given JSON config.
        /// </summary>
        /// <param name='json'>
        /// From the game client, standard protocol for incentivized ad setting -
        /// {
        ///     "platform": "incentivized",
        ///     ".", ".",
        ///         "SDKName":"sdk_name",
        ///        "ad_size":"small/medium/large", // mainly for banners, sometimes useful for interstitials
        ///        "banner_type":"rect"/"bannertype_rect"/rectangle",
        ///        "banner_position" : "top_edge,right_edge/top_right/bottom_left/...",
        ///        "ad_width":"x",
        ///        "ad_height":"y"
        /// }
        /// </param>
        public void request_incentivized(string json)
        {
            Hashtable data = JSONUtility.decode_json(json) as Hashtable;
            string platformName = data["GC_PLATFORM_NAME"] as string;
            data["PLACEMENT_ID"] = m_incentivized_provider.m_placement_id;

            foreach (AdWrapperBase curr_sdk in m_list_sdks)
            {
                if (curr_sdk.get_identity().Equals(platformName))
                {
                    curr_sdk.create_platform_incentivized(data);
                }
            }
        }

        /// <summary>
        /// Init the incentivized reward manager.
        /// </summary>
        public void init_incentivized()
        {
            SessionManager.OnApplicationPauseEvent += on_application_pause_incentivized;
            SessionManager.OnApplicationResumeEvent += on_application_resume_incentivized;
        }

        private void on_application_pause_incentivized(bool should_start_new_session)
        {
            if (s_incentivized_mediation == null || m_incentivized_provider == null)
            {
                return;
            }

            foreach (AdWrapperBase curr_sdk in m_list_sdks)
            {
                if (!(curr_sdk is IIncentivized) || curr_sdk.get_identity() != m_incentivized_provider.m_provider)
                {
                    continue;
                }

                (curr_sdk as IIncentivized).on_pause();
                break;
            }
        }

        private void on_application_resume_incentivized(bool should_start_new_session)
        {
            if (s_incentivized_mediation == null || m_incentivized_provider == null)
            {
                return;
            }

            foreach (AdWrapperBase curr_sdk in m_list_sdks)
            {
                if (!(curr_sdk is IIncentivized) || curr_sdk.get_identity() != m_incentivized_provider.m_provider)
                {
                    continue;
                }

                (curr_sdk as IIncentivized).on_unpause();
                break;
            }
        }

        /// <summary>
        /// Show incentivized ad of the given placement_alias, invoking any of the
        /// three incentivized listeners (via C# Delegates or Actions) when applicable.
        /// </summary>
        /// <returns><c>true</c>, if incentivized was shown, <c>false</c> otherwise.</returns>
        /// <param name="placement_alias">The placement alias to use, must exist in the current profile</param>
        public bool show_incentivized(string placement_alias)
        {
            if (m_curr_profile == null)
            {
                //fail, no profile loaded
                return false;
            }

            //find the provider & params in the profile
            s_incentivized_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
            if (s_incentivized_mediation == null)
            {
                return false;
            }

            m_incentivized_provider = s_incentivized_mediation.get_first_provider();

            if (m_incentivized_provider == null)
            {
                //fail, no valid providers found
                return false;
            }

            //find the sdk instance from the given provider
            foreach (AdWrapperBase curr_sdk in m_list_sdks)
            {
                if (!(curr_sdk is IIncentivized) || curr_sdk.get_identity() != m_incentivized_provider.m_provider)
                {
                    continue;
                }

                //show the incentivized
                m_incentivized_is_active = true;
                hide_banner_internal();
                (curr_sdk as IIncentivized).show(m_incentivized_provider.m_placement_id);

                return true;
            }

            //fail, couldn't find the sdk
            return false;
        }

        private bool try_next_incentivized()
        {
            if (s_incentivized_mediation == null)
            {
                return false;
            }

            m_incentivized_provider = s_incentivized_mediation.get_next_provider();

            if (m_incentivized_provider != null)
            {
                //find the sdk instance from the given provider
                foreach (AdWrapperBase curr_sdk in m_list_sdks)
                {
                    if (!(curr_sdk is IIncentivized) || curr_sdk.get_identity() != m_incentivized_provider.m_provider)
                    {
                        continue;
                    }

                    (curr_sdk as IIncentivized).show(m_incentivized_provider.m_placement_id);
                    return true;
                }
            }
            return false;
        }

        private void track_incentivized_metrics(string provider_and_placement, string action_type)
        {
            if (provider_and_placement == String.Empty || action_type == String.Empty)
            {
                return;
            }
            
            string[] parsed_strs = provider_and_placement.Split(new char[]{'_'});
            if(parsed_strs.Length > 0){
                MetricEventData metricsEventData = new MetricEventData(action_type, 
                                                                   "Ads", 
                                                                   new Dictionary<string, string>{ {"Provider", parsed_strs[0]}});
                Metrics.track_event(metricsEventData);
            }
        }
        private void track_reward_granted_metrics(ref RewardGrantedInfo info)
        {
			Dictionary<string, string> dict = new Dictionary<string, string> {
                {"Provider", info.m_provider_name ?? string.Empty},
                {"Placement", info.m_placement_id ?? string.Empty},
				{"Amount", info.m_reward_amount.ToString()}
			};
            MetricEventData metricsEventData = new MetricEventData("RewardGranted",
                                                                   "Monetization",
                                                                   "Incentivized",
                                                                   dict);
            Metrics.track_event(metricsEventData);
        }

        private void track_reward_failure_metrics(ref RewardFailedInfo info)
        {
			Dictionary<string, string> dict = new Dictionary<string, string> {
                {"Provider", info.m_provider_name ?? string.Empty},
                {"Error", info.m_error_message ?? string.Empty}
            };
            MetricEventData metricsEventData = new MetricEventData("RewardFailed",
                                                                   "Monetization",
                                                                   "Incentivized",
                                                                   dict);
            Metrics.track_event(metricsEventData);
        }

        #region Incentivized Delegates from AdSDKs

        /// <summary>
        /// Indicates an incentivized ad failed to load.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void failedToLoadIncentivized(string provider_and_placement)
        {
            track_incentivized_metrics(provider_and_placement, "IncentivizedFailedToLoad");

            if (s_incentivized_mediation == null || m_incentivized_provider == null)
            {
                return;
            }

            string match_str = m_incentivized_provider.m_provider + ": " + m_incentivized_provider.m_placement_id;
            bool match = (match_str == provider_and_placement || provider_and_placement.StartsWith(m_incentivized_provider.m_provider));
            if(match)
            {
                if (!try_next_incentivized())
                {
                    //No more providers to cycle, reactivate banner
                    m_incentivized_is_active = false;
                    show_banner_internal();
                }
            }

            if (incentivized_failed_event != null)
            {
                incentivized_failed_event();
            }
        }

        /// <summary>
        /// Indicates an incentivized ad has been retrieved in anticipation of displaying it.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void loadedIncentivized(string provider_and_placement)
        {

        }

        /// <summary>
        /// Indicates an incentivized ad has been displayed.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void displayedIncentivized(string provider_and_placement)
        {
            track_incentivized_metrics(provider_and_placement, "IncentivizedDisplayed");

            if (incentivized_displayed_event != null)
            {
                incentivized_displayed_event();
            }
        }

        /// <summary>
        /// Indicates a user has clicked on an incentivized ad, possibly resulting in the game leaving the foreground.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void clickedIncentivized(string provider_and_placement)
        {
            track_incentivized_metrics(provider_and_placement, "IncentivizedClicked");
        }

        /// <summary>
        /// Indicates an incentivized reward is late, so the game may show another message meanwhile.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void delayedIncentivized(string provider_and_placement)
        {
            track_incentivized_metrics(provider_and_placement, "IncentivizedDelayed");
        }

        /// <summary>
        /// Indicates the user has dismissed the incentivized ad and application focus has been returned to the game. Game may resume.
        /// </summary>
        /// <param name = "provider_and_placement">First part of the incentivized ad ID = provider, the last part is the unique incentivized ad ID</param>
        public void dismissedIncentivized(string provider_and_placement)
        {
            track_incentivized_metrics(provider_and_placement, "IncentivizedDismissed");

            m_incentivized_is_active = false;
            show_banner_internal();

            if (incentivized_dismissed_event != null)
            {
                incentivized_dismissed_event();
            }
        }

        /// <summary>
        /// Indicates whether an incentivized ad is currently displayed.
        /// </summary>
        /// <returns><c>true</c>, if incentivized ad is displayed, <c>false</c> otherwise.</returns>
        public bool is_incentivized_active()
        {
            return m_incentivized_is_active;
        }

        /// <summary>
        /// Indicates the requested reward was given to the user.
        /// rewardGranted may be received before OR after the incentivized ad is dismissed. Note that this is not always the
        /// same ad as the currently cached ad. In addition, it may require the device to be online to receive this event and
        /// rewardGranted was not guaranteed to have been received by the end of the game session. It is highly recommended to
        /// use server-to-server vouchers (SSVs) to guarantee receipt of this event.
        /// </summary>
        /// <param name='reward_granted_json'>
        /// Reward granted json, containing a graded amount and a provider name
        /// </param>
        public void rewardGranted(string reward_granted_json)
        {
            Hashtable hashtable = JSONUtility.decode_json(reward_granted_json) as Hashtable;

            //get the reward amount from the given JSON
            string amount_str = hashtable[JSON_REWARD_AMOUNT_KEY] as string;
            int    amount_int = 0;
            bool   success    = !string.IsNullOrEmpty(amount_str) && int.TryParse(amount_str, out amount_int);
            
            //get the provider name (if available) from the given JSON
            //will be null if the key is not currently supported
            string provider_name = hashtable.ContainsKey(JSON_PROVIDER_NAME_KEY) 
				? hashtable[JSON_PROVIDER_NAME_KEY] as string 
				: null;
            
            if (success)
            {
                //get the last located placement id
                string placement_id = (m_incentivized_provider == null) ? "unknown" : m_incentivized_provider.m_placement_id;
                //create a reward info object from the amount and provider name 
                RewardGrantedInfo info = new RewardGrantedInfo(provider_name, amount_int, placement_id);

                //parsed the amount_str as an integer, report
                if (s_reward_granted_event != null)
                {
                    //invoke the delegate/action for listeners to use
                    s_reward_granted_event(ref info);
                }

                track_reward_granted_metrics(ref info);
            }
            else
            {
                //build the error string for the failed parse
                string message = "Reward string failed to parse into an integer. String: " + amount_str;
                
                //send the error message to to our failure listeners
                RewardFailedInfo fail_info = new RewardFailedInfo(provider_name, message);
                
                if (s_reward_failed_to_grant_event != null)
                {
                    s_reward_failed_to_grant_event(ref fail_info);
                }
                
                track_reward_failure_metrics(ref fail_info);
            }
        }
        
        /// <summary>
        /// Indicates there was a problem with reward validation or granting.
        /// rewardFailedToGrant may be received before OR after the incentivized ad is
        /// dismissed. It may require the device to be online to receive this event and 
        /// rewardFailedToGrant was not guaranteed to have been received by the end of the
        /// game session.
        /// </summary>
        /// <param name='reward_failed_json'>
        /// Reward failed json, containing a failure message and a message type
        /// </param>
        public void rewardFailedToGrant(string reward_failed_json)
        {
            //get our json object from the supplied string
            Hashtable hashtable = JSONUtility.decode_json(reward_failed_json) as Hashtable;
                
            //get the provider name (if available) from the given JSON
            //will be null if the key is not currently supported
            string provider_name = hashtable.ContainsKey(JSON_PROVIDER_NAME_KEY) 
				? hashtable[JSON_PROVIDER_NAME_KEY] as string 
				: null;
            
            //get the reason the failure happened from the provided JSON
            string message = hashtable[JSON_REWARD_FAILED_MESSAGE_KEY] as string;
            if(string.IsNullOrEmpty(message))
            {
                message = "Unknown reward error; failure message was not provided";
            }
            
            RewardFailedInfo info = new RewardFailedInfo(provider_name, message);
            
            if (s_reward_failed_to_grant_event != null)
            {
                s_reward_failed_to_grant_event(ref info);
            }
            
            track_reward_failure_metrics(ref info);
        }
        
        #endregion
        #endregion

	#region Interstitial Management
		/// <summary>
		/// Create a new interstitial ad from the given JSON config.
		/// </summary>
		/// <param name='json'>
		/// From the game client, standard protocol for interstitial ad setting -
		/// {
		/// 	"platform": "interstitial",
		///  	".", ".",
		///  	    "SDKName":"sdk_name",
		///         "ad_size":"small/medium/large", // mainly for banners, sometimes useful for interstitials
		///         "banner_type":"rect"/"bannertype_rect"/rectangle",
		///         "banner_position" : "top_edge,right_edge/top_right/bottom_left/...",
		///         "ad_width":"x",
		///         "ad_height":"y"
		/// }
		/// </param>
		public void request_interstitial(string json)
		{
			Hashtable data = JSONUtility.decode_json(json) as Hashtable;
			string platformName = data["GC_PLATFORM_NAME"] as string;
			data["PLACEMENT_ID"] = m_interstitial_provider.m_placement_id;
			
			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				if (curr_sdk.get_identity().Equals(platformName))
				{
					curr_sdk.create_platform_interstitial(data);
				}
			}
		}
	
		/// <summary>
		/// Init the interstitial manager.
		/// </summary>
		public void init_interstitials()
		{
			SessionManager.OnApplicationPauseEvent += on_application_pause_interstitials;
			SessionManager.OnApplicationResumeEvent += on_application_resume_interstitials;
		}

		private void on_application_pause_interstitials(bool should_start_new_session)
		{
			call_interstitial_paused();
		}

		private void call_interstitial_paused()
		{
			if (s_interstitial_mediation == null || m_interstitial_provider == null)
			{
				return;
			}

			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				if (!(curr_sdk is IInterstitial) || curr_sdk.get_identity() != m_interstitial_provider.m_provider)
				{
					continue;
				}

				(curr_sdk as IInterstitial).on_pause();
				break;
			}
		}
	
		private void on_application_resume_interstitials(bool should_start_new_session)
		{
			call_interstitial_unpaused();

			if (Platforms.platform == Platform.Android && QuitOnInterstitial)
			{
				if (DateTime.Now > QuitTime.AddSeconds(MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT))
				{
					on_user_avoided_quit_interstitial();
				}
			}
		}

		private void call_interstitial_unpaused()
		{
			if (s_interstitial_mediation == null || m_interstitial_provider == null)
			{
				return;
			}

			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				if (!(curr_sdk is IInterstitial) || curr_sdk.get_identity() != m_interstitial_provider.m_provider)
				{
					continue;
				}

				(curr_sdk as IInterstitial).on_unpause();
				break;
			}
		}

		/// <summary>
		/// Preload the first interstitial.  Does not cycle with other interstitials currently.  
		/// Use "show_interstitial" to ensure cycling.
		/// </summary>
		/// <returns><c>true</c>, if interstitial was cached, <c>false</c> otherwise.</returns>
		/// <param name="placement_alias">The placement alias to use, must exist in the current profile</param>
		public bool cache_interstitial(string placement_alias)
		{
			if(m_curr_profile == null)
			{
				//fail, no profile loaded
				return false;
			}
			
			//find the provider & params in the profile
			s_interstitial_mediation = m_curr_profile.get_mediation (placement_alias, AdMediation.ServiceType.Interstitial);
			if(s_interstitial_mediation == null)
			{
				return false;
			}
			
			m_interstitial_provider = s_interstitial_mediation.get_first_provider ();
			
			if(m_interstitial_provider == null)
			{
				//fail, no valid providers found
				return false;
			}
			
			//find the sdk instance from the given provider
			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				if(!(curr_sdk is IInterstitial) || curr_sdk.get_identity() != m_interstitial_provider.m_provider)
				{
					continue;
				}
				
				//cache the interstitial
				(curr_sdk as IInterstitial).cache(m_interstitial_provider.m_placement_id);
				
				return true;
			}
			
			//fail, couldn't find the sdk
			return false;
		}
		
		/// <summary>
		/// Show interstitial ad of the given placement_alias, invoking any of the
		/// three interstitial listeners (via C# Delegates or Actions) when applicable.
		/// </summary>
		/// <returns><c>true</c>, if interstitial was shown, <c>false</c> otherwise.</returns>
		/// <param name="placement_alias">The placement alias to use, must exist in the current profile</param>
		public bool show_interstitial(string placement_alias)
		{
			if(m_curr_profile == null)
			{
				//fail, no profile loaded
				return false;
			}
			
			//find the provider & params in the profile
			s_interstitial_mediation = m_curr_profile.get_mediation (placement_alias, AdMediation.ServiceType.Interstitial);
			if(s_interstitial_mediation == null)
			{
				return false;
			}
			
			m_interstitial_provider = s_interstitial_mediation.get_first_provider ();
			
			if(m_interstitial_provider == null)
			{
				//fail, no valid providers found
				return false;
			}
			
			//find the sdk instance from the given provider
			foreach (AdWrapperBase curr_sdk in m_list_sdks)
			{
				if(!(curr_sdk is IInterstitial) || curr_sdk.get_identity() != m_interstitial_provider.m_provider)
				{
					continue;
				}
				
				//show the interstitial
				m_interstitial_is_active = true;
				hide_banner_internal();
				(curr_sdk as IInterstitial).show(m_interstitial_provider.m_placement_id);
				
				return true;
			}
			
			//fail, couldn't find the sdk
			return false;
		}

		private bool try_next_interstitial()
		{
			if(s_interstitial_mediation == null)
			{
				return false;
			}
			
			m_interstitial_provider = s_interstitial_mediation.get_next_provider ();
			
			if(m_interstitial_provider != null)
			{
				//find the sdk instance from the given provider
				foreach (AdWrapperBase curr_sdk in m_list_sdks)
				{
					if(!(curr_sdk is IInterstitial) || curr_sdk.get_identity() != m_interstitial_provider.m_provider)
					{
						continue;
					}
					
					(curr_sdk as IInterstitial).show(m_interstitial_provider.m_placement_id);
					return true;
				}
			}
			
			if(QuitOnInterstitial)
			{
				Application.Quit();
			}
			
			return false;
		}
		
		private void track_interstitial_metrics(string provider_and_placement, string action_type)
		{
			if(String.IsNullOrEmpty(provider_and_placement) || String.IsNullOrEmpty(action_type)){
				return;
			}

			string[] parsed_strs = provider_and_placement.Split(new char[]{'_'});
			if(parsed_strs.Length > 0){
				MetricEventData metricsEventData = new MetricEventData(action_type, 
				                                                  "Ads", 
																		"Interstitial",
				                                                  new Dictionary<string, string> {
						{"Provider", parsed_strs[0]}
					});
				Metrics.track_event(metricsEventData);
			}
		}
		#region Interstitial Delegates from AdSDKs
			/// <summary>
			/// Indicates an interstital ad failed to load.
			/// </summary>
			///	<param name="provider_and_placement">first part of the interstitial id = provider, the last part is the unique interstitial id</param>
			public void failedToLoadInterstitial(string provider_and_placement)
			{
				track_interstitial_metrics(provider_and_placement, "FailedToLoad");
			
				if(s_interstitial_mediation == null || m_interstitial_provider == null)
				{
					return;
				}
			
				string match_str = m_interstitial_provider.m_provider + ": " + m_interstitial_provider.m_placement_id;
				bool match = (match_str == provider_and_placement || provider_and_placement.StartsWith(m_interstitial_provider.m_provider)) ;
				if(match)
				{
					if(!try_next_interstitial())
					{
						//No more providers to cycle, reactivate banner
						m_interstitial_is_active = false;
						show_banner_internal();
					}
				}
				
				if (interstitial_failed_event != null)
				{
					interstitial_failed_event();
				}
			}
		
			/// <summary>
			/// Indicates an interstitial ad has been retrieved in anticipation of displaying it.
			/// </summary>
			///	<param name="provider_and_placement">first part of the interstitial id = provider, the last part is the unique interstitial id</param>
			public void loadedInterstitial(string provider_and_placement)
			{
				
			}
		
			/// <summary>
			/// Indicates an interstitial ad has been displayed.
			/// </summary>
			///	<param name="provider_and_placement">first part of the interstitial id = provider, the last part is the unique interstitial id</param>
			public void displayedInterstitial(string provider_and_placement)
			{
				track_interstitial_metrics(	provider_and_placement, "Displayed");
				
				if (interstitial_displayed_event != null)
				{
					interstitial_displayed_event();
				}
			}
		
			/// <summary>
			/// Indicates a user has clicked on an interstitial ad, possibly resulting in the game leaving the foreground.
			/// </summary>
			///	<param name="provider_and_placement">first part of the interstitial id = provider, the last part is the unique interstitial id</param>
			public void clickedInterstitial(string provider_and_placement)
			{
				//this event may lead to the game leaving
				track_interstitial_metrics(provider_and_placement, "Pressed");
				cleanup_closed_interstitial();
			}
			
			/// <summary>
			/// Indicates the user has dismissed the interstitial and application focus has been returned to the game. Game may resume.
			/// </summary>
			///	<param name="provider_and_placement">first part of the interstitial id = provider, the last part is the unique interstitial id</param>
			public void dismissedInterstitial(string provider_and_placement)
			{
				track_interstitial_metrics(provider_and_placement, "Dismissed");
				cleanup_closed_interstitial ();
			}
			
			/// <summary>
			/// Cleanups the closed interstitial.
			/// </summary>
			public void cleanup_closed_interstitial ()
			{
				//quit the game if the user has indicated they want to
				if(QuitOnInterstitial)
				{
					Application.Quit();
				}
				
				m_interstitial_is_active = false;
				show_banner_internal ();

                if (interstitial_dismissed_event!=null){
					interstitial_dismissed_event();
				}
			}
		
			/// <summary>
			/// Indicates whether an interstitial ad is currently displayed.
			/// </summary>
			/// <returns><c>true</c>, if interstitial ad is displayed, <c>false</c> otherwise.</returns>
			public bool is_interstitial_active()
			{
				return m_interstitial_is_active;
			}

			private void on_user_avoided_quit_interstitial()
			{
				QuitOnInterstitial = false;

				if (interstitial_quit_cancelled_event != null)
				{
					interstitial_quit_cancelled_event();
				}
			}
		#endregion
	#endregion
	
	#region Game Client interface
	/// <summary>
	/// Tells the game to quit, waiting for the designated interstitial or timing out if the user doesn't view it.
	/// </summary>
	public void quit_game()
	{
		QuitTime = DateTime.Now;
        if (QuitOnInterstitial)
        {
            return;
        }

        if (!NetworkStateManager.isConnected)
        {
            Application.Quit();
        }
        else
        {
            QuitOnInterstitial = true;
            if (!show_interstitial(QUIT_GAME_INTERSTITIAL_PLACEMENT))
            {
                Application.Quit();
            }

            // Start timer for the case they don't close out of the app when the interstitial comes up.
            StartCoroutine(quitting_timeout_coroutine());
        }
	}

	private IEnumerator quitting_timeout_coroutine()
	{
		if (!m_quitting_timer_running)
		{
			// setup time and loop
			m_quitting_timer_running = true;
			int quitting_popup_timer = 0;

			while (quitting_popup_timer < SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL)
			{
				yield return new WaitForSeconds(1);
				if (!QuitOnInterstitial)
				{
					//we're no longer intending to quit, yield
					m_quitting_timer_running = false;
					yield break;
				}
				quitting_popup_timer++;
			}
			
			//time's up, quit the app
			m_quitting_timer_running = false;
			Application.Quit();
		}
	}
	#endregion
}
