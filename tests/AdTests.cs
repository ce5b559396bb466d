using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Through AdSystemCore on the "AdSystem" object, as the scene holds it; SDK callbacks arrive as
// their plugins send them, by SendMessage with "Provider: placement".
public class AdTests
{
	private static AdSystemCore start_ads(bool connected, bool editor = false, int tapjoy_points = 0)
	{
		TestGame.fresh_launch(editor);
		TapjoyPlugin.add_points(tapjoy_points);
		Metrics.init("advertiser-1");
		AdSystemCore ads = new GameObject("AdSystem").AddComponent<AdSystemCore>();
		Assert.True(ads.request_profile("Default"));
		// The first frame starts the reachability test; the next one is ten seconds away.
		EngineHost.step(0.1f);
		System.Threading.Thread.Sleep(100);
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", connected);
		TestGame.set_static(typeof(NetworkStateManager), "s_previously_connected", connected);
		return ads;
	}

	private static void callback(string method, string value)
	{
		GameObject.Find("AdSystem").SendMessage(method, value);
	}

	private static bool tracked(string name, string provider)
	{
		return TestGame.tracked_events().Any(x => x.Key == name && x.Value.Contains("\"Provider\":\"" + provider));
	}

	[Fact]
	public void Profiles_load_by_name_and_parse_mediations_providers_and_ids()
	{
		AdSystemCore ads = start_ads(true);
		Assert.False(ads.request_profile("NoSuchProfile"));

		AdSystemProfile profile = AdSystemProfileParserJSON.parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AdProfiles", "Default.json")));
		Assert.Equal("Default", profile.Name);
		AdMediation banner = profile.get_mediation("main_banner", AdMediation.ServiceType.Banner);
		AdProvider first = banner.get_first_provider();
		Assert.Equal("AdMob", first.m_provider);
		Assert.Equal("admob_banner", first.m_placement_id);
		Assert.Equal("MoPub", banner.get_next_provider().m_provider);
		Assert.Equal("InternalBanner", banner.get_next_provider().m_provider);
		Assert.Null(banner.get_next_provider());
		Assert.Null(profile.get_mediation("main_banner", AdMediation.ServiceType.Interstitial));
		Assert.Equal("placeholder-admob-banner", profile.get_provider_info("AdMob")["AdMobID"]);
		Assert.False(profile.is_provider_active("InMobi"));
		Assert.NotNull(profile.m_limiter_incentivized);

		profile = AdSystemProfileParserJSON.parse("{\"Test\":[{\"Mediation\":{\"ServiceType\":\"MoreGames\",\"PlacementAlias\":\"more\",\"Providers\":{\"Chartboost\":{\"Priority\":1}}}}]}");
		Assert.NotNull(profile.get_mediation("more", AdMediation.ServiceType.MoreGames));
	}

	[Fact]
	public void Banners_fall_to_the_next_priority_and_come_back_after_an_interstitial()
	{
		AdSystemCore ads = start_ads(false);
		string output = TestGame.capture(() =>
		{
			Assert.True(ads.enable_banner("main_banner", AdSystemBannerPosition.Top));
			ads.show_banner();
			ads.show_interstitial("more_games");
			callback("dismissedInterstitial", "Chartboost: more_apps");
		});
		Assert.Contains("GCAdMobAndroid.banner_enable(30, 0)", output);
		Assert.Contains("GCAdMobAndroid.banner_hide()", output);
		Assert.True(output.LastIndexOf("GCAdMobAndroid.banner_show()") > output.LastIndexOf("GCAdMobAndroid.banner_hide()"), output);

		// AdMob fails to load, MoPub refuses while offline: the internal banner takes over.
		output = TestGame.capture(() => callback("failedToLoadBanner", "AdMob: admob_banner"));
		Assert.Contains("GCAdMobAndroid.banner_disable()", output);
		Assert.DoesNotContain("GCMoPubAndroid", output);

		// Back online, the cycle starts again from the top.
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", true);
		output = TestGame.capture(() => { EngineHost.pause(true); EngineHost.pause(false); });
		Assert.Contains("GCAdMobAndroid.banner_enable(30, 0)", output);

		List<string> events = new List<string>();
		AdSystemCore.OnBannerLoadedEvent += () => events.Add("loaded");
		AdSystemCore.OnBannerClickedEvent += () => events.Add("clicked");
		callback("loadedBanner", "AdMob_admob_banner");
		callback("clickedBanner", "AdMob_admob_banner");
		Assert.Equal(new[] { "loaded", "clicked" }, events);
		Assert.True(tracked("Ads:Banner:FailedToLoad", "AdMob"));
		Assert.True(tracked("Ads:Banner:Pressed", "AdMob"));

		// A failure that comes after the banner was disabled is only tracked.
		ads.disable_banner();
		callback("failedToLoadBanner", "MoPub: mopub_banner");
		Assert.True(tracked("Ads:Banner:FailedToLoad", "MoPub"));
	}

	[Fact]
	public void Interstitials_cycle_on_failure_and_report_their_events()
	{
		AdSystemCore ads = start_ads(true);
		List<string> events = new List<string>();
		ads.OnInterstitialFailedEvent += () => events.Add("failed");
		ads.OnInterstitialDisplayedEvent += () => events.Add("displayed");
		ads.OnInterstitialDismissedEvent += () => events.Add("dismissed");

		Assert.False(ads.show_interstitial("level_complete"));
		Assert.True(ads.show_interstitial("level_complete"));
		Assert.True(ads.is_interstitial_active());
		callback("failedToLoadInterstitial", "Chartboost: level_complete");
		callback("displayedInterstitial", "MoPub: level_complete");
		callback("clickedInterstitial", "MoPub: level_complete");
		Assert.False(ads.is_interstitial_active());
		Assert.Equal(new[] { "failed", "displayed", "dismissed" }, events);
		Assert.True(ads.cache_interstitial("more_games"));
		Assert.False(ads.cache_interstitial("no_such_placement"));

		Assert.True(tracked("Ads:Interstitial:FailedToLoad", "Chartboost"));
		Assert.True(tracked("Ads:Interstitial:Displayed", "MoPub"));
		Assert.True(tracked("Ads:Interstitial:Pressed", "MoPub"));
	}

	[Fact]
	public void Incentivized_ads_cycle_grant_rewards_and_pass_pauses_to_the_sdk()
	{
		AdSystemCore ads = start_ads(true);
		List<string> events = new List<string>();
		ads.OnIncentivizedDisplayedEvent += () => events.Add("displayed");
		ads.OnIncentivizedDismissedEvent += () => events.Add("dismissed");
		ads.OnRewardGrantedEvent += (ref RewardGrantedInfo info) => events.Add(info.m_provider_name + " " + info.m_reward_amount + " " + info.m_placement_id);
		ads.OnRewardFailedToGrantEvent += (ref RewardFailedInfo info) => events.Add("failed: " + info.m_error_message);

		Assert.True(ads.show_incentivized("free_coins"));
		callback("failedToLoadIncentivized", "AdColony: free_coins");
		callback("failedToLoadIncentivized", "AppLovin: free_coins");
		string output = TestGame.capture(() => { EngineHost.pause(true); EngineHost.pause(false); });
		Assert.Contains("[Tapjoy] app paused", output);
		Assert.Contains("[Tapjoy] app resumed", output);

		callback("rewardGranted", "{\"REWARD_AMOUNT\":\"5\",\"PROVIDER_NAME\":\"Tapjoy\"}");
		callback("rewardGranted", "{\"REWARD_AMOUNT\":\"five\",\"PROVIDER_NAME\":\"Tapjoy\"}");
		callback("rewardFailedToGrant", "{\"PROVIDER_NAME\":\"Tapjoy\"}");
		Assert.Equal(new[] { "displayed", "dismissed", "Tapjoy 5 offer_wall",
			"failed: Reward string failed to parse into an integer. String: five",
			"failed: Unknown reward error; failure message was not provided" }, events);

		Assert.True(tracked("Ads:IncentivizedFailedToLoad", "AdColony"));
		Assert.True(tracked("Ads:IncentivizedDisplayed", "Tapjoy"));
		Assert.True(tracked("Monetization:Incentivized:RewardGranted", "Tapjoy"));
		Assert.True(tracked("Monetization:Incentivized:RewardFailed", "Tapjoy"));

		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", false);
		Assert.False(ads.show_incentivized("free_coins"));
	}

	[Fact]
	public void Quit_game_waits_for_the_exit_interstitial_or_five_seconds()
	{
		AdSystemCore ads = start_ads(false);
		ads.quit_game();
		Assert.True(EngineHost.HasQuit);

		ads = start_ads(true);
		ads.quit_game();
		Assert.True(ads.is_interstitial_active());
		callback("dismissedInterstitial", "MoPub: exit_placement");
		Assert.True(EngineHost.HasQuit);

		ads = start_ads(true);
		ads.quit_game();
		EngineHost.run_for(4.5f);
		Assert.False(EngineHost.HasQuit);
		EngineHost.run_for(1);
		Assert.True(EngineHost.HasQuit);

		// On Android, coming back more than 20 s after quit_game cancels the quit.
		ads = start_ads(true);
		bool cancelled = false;
		ads.OnInterstitialQuitCancelledEvent += () => cancelled = true;
		ads.quit_game();
		typeof(AdSystemCore).GetProperty("QuitTime", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, DateTime.Now.AddSeconds(-21));
		EngineHost.pause(true);
		EngineHost.pause(false);
		EngineHost.run_for(6);
		Assert.True(cancelled);
		Assert.False(EngineHost.HasQuit);
	}

	private static bool[] requests(AdSystemProfile profile, string alias, params float[] seconds_between)
	{
		return seconds_between.Select(x =>
		{
			EngineHost.run_for(x, x == 0 ? 0.1f : x);
			return profile.get_mediation(alias, AdMediation.ServiceType.Interstitial) != null;
		}).ToArray();
	}

	[Fact]
	public void Limiters_decide_which_requests_are_served()
	{
		TestGame.fresh_launch();
		string mediation = "{{\"Mediation\":{{\"ServiceType\":\"Interstitial\",\"PlacementAlias\":\"{0}\",\"Limiter\":[{1}],\"Providers\":{{\"MoPub\":{{\"Priority\":1}}}}}}}}";
		AdSystemProfile profile = AdSystemProfileParserJSON.parse("{\"Test\":[" + string.Join(",",
			"{\"GlobalLimiter.Interstitial\":[{\"MaxPerPeriod\":{\"Max\":1,\"Seconds\":100}}]}",
			string.Format(mediation, "skip", "{\"Skip\":{\"Count\":2}},{\"IgnoreGlobal\":{}}"),
			string.Format(mediation, "timeout", "{\"Timeout\":{\"Seconds\":10}},{\"IgnoreGlobal\":{}}"),
			string.Format(mediation, "max", "{\"MaxPerPeriod\":{\"Max\":2,\"Seconds\":10}},{\"IgnoreGlobal\":{}}"),
			string.Format(mediation, "internet", "{\"HasInternet\":{}},{\"IgnoreGlobal\":{}}"),
			string.Format(mediation, "global", "")) + "]}");

		Assert.Equal(new[] { false, false, true, false, false, true }, requests(profile, "skip", 0, 0, 0, 0, 0, 0));
		Assert.Equal(new[] { true, false, true }, requests(profile, "timeout", 0, 5, 5));
		Assert.Equal(new[] { true, true, false, true }, requests(profile, "max", 0, 1, 1, 10));
		Assert.Equal(new[] { true, false }, requests(profile, "global", 0, 1));
		Assert.False(profile.get_mediation("internet", AdMediation.ServiceType.Interstitial) != null);
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", true);
		Assert.True(profile.get_mediation("internet", AdMediation.ServiceType.Interstitial) != null);
	}

	[Fact]
	public void Platform_requests_reach_the_named_sdk_with_the_current_placement()
	{
		AdSystemCore ads = start_ads(true);
		ads.enable_banner("main_banner", AdSystemBannerPosition.Bottom);
		ads.show_incentivized("free_coins");
		string output = TestGame.capture(() =>
		{
			ads.request_banner("{\"GC_PLATFORM_NAME\":\"AdMob\",\"ad_width\":\"320\"}");
			ads.request_incentivized("{\"GC_PLATFORM_NAME\":\"Tapjoy\"}");
		});
		Assert.Contains("GCAdMobAndroid.create_platform_banner(", output);
		Assert.Contains("\"PLACEMENT_ID\":\"admob_banner\"", output);
		Assert.Contains("[Tapjoy] offer wall opened and closed", output);
	}

	[Fact]
	public void Adapters_call_their_sdks_only_on_a_device_and_with_their_ids()
	{
		string output = TestGame.capture(() => start_ads(true));
		Assert.Contains("GCAdMobAndroid.init_banner(placeholder-admob-banner)", output);
		Assert.Contains("GCInMobiAndroid.init_banner(placeholder-inmobi-banner)", output);
		Assert.Contains("GCMoPubAndroid.init_banner(placeholder-mopub-banner)", output);
		output = TestGame.capture(() => GameObject.Find("AdSystem").GetComponent<AdSystemCore>().enable_test_mode(true));
		Assert.Contains("GCInMobiAndroid.enable_test_mode()", output);

		Hashtable ids = (Hashtable)GameSettings.Values["AppIDs"];
		ids.Remove("AdMobID");
		try
		{
			output = TestGame.capture(() => start_ads(true));
		}
		finally
		{
			ids["AdMobID"] = "placeholder-admob-banner";
		}
		Assert.DoesNotContain("GCAdMobAndroid.init_banner", output);

		AdSystemCore ads = null;
		output = TestGame.capture(() => ads = start_ads(true, editor: true));
		Assert.DoesNotContain("[device]", output);
		Assert.True(ads.enable_banner("main_banner", AdSystemBannerPosition.Top));
	}

	[Fact]
	public void A_tap_on_the_internal_banner_opens_its_apps_store_page()
	{
		AdSystemCore ads = start_ads(true);
		List<AppType> touched = new List<AppType>();
		InternalBanner.OnTouchedBannerEvent += touched.Add;
		ads.enable_banner("main_banner", AdSystemBannerPosition.Top);
		ads.show_banner();
		callback("failedToLoadBanner", "AdMob: admob_banner");
		callback("failedToLoadBanner", "MoPub: mopub_banner");

		string output = TestGame.capture(() =>
		{
			EngineHost.touch(new Vector2(100, Screen.height - 10), TouchPhase.Ended);
			EngineHost.step(0.1f);
		});
		Assert.Single(touched);
		Assert.Contains("UtilityToolsPlugin.OpenMarket(" + URLData.Instance.get_package_by_app_type(touched[0]) + ", 0)", output);

		EngineHost.run_for(31);
		Assert.Contains(TestGame.tracked_events(), x => x.Key == "Ads:InternalBanner:Pressed");
		Assert.True(tracked("Ads:Banner:Dismissed", "InternalBanner:"));

		// With no banners left, the internal banner refuses and the cycle ends.
		AdSystemConfig.AdSDKs.OfType<InternalBanner>().Single().shutdown();
		ads.enable_banner("main_banner", AdSystemBannerPosition.Top);
		callback("failedToLoadBanner", "AdMob: admob_banner");
		callback("failedToLoadBanner", "MoPub: mopub_banner");
	}

	private static int tapjoy_rewards(TapjoyAdapter.Method method, int points_before_launch)
	{
		TapjoyAdapter.RewardMethod = method;
		DeviceUtilities.set_advertiser_id("advertiser-1");
		AdSystemCore ads = start_ads(true, tapjoy_points: points_before_launch);
		List<int> rewards = new List<int>();
		ads.OnRewardGrantedEvent += (ref RewardGrantedInfo info) => rewards.Add(info.m_reward_amount);
		EngineHost.run_for(20);
		TapjoyPlugin.add_points(10);
		EngineHost.run_for(20);
		Assert.Single(rewards);
		return rewards[0];
	}

	[Fact]
	public void Tapjoy_points_become_one_reward_under_each_method()
	{
		Assert.Equal(10, tapjoy_rewards(TapjoyAdapter.Method.MethodOne, 0));
		Assert.Equal(10, tapjoy_rewards(TapjoyAdapter.Method.MethodTwo, 25));
		Assert.Equal(10, tapjoy_rewards(TapjoyAdapter.Method.MethodThree, 0));
		// Under MethodOne, points found at the first check, on launch, are rewarded once.
		Assert.Equal(10, tapjoy_rewards(TapjoyAdapter.Method.MethodOne, 25));
		Assert.Equal(35, PlayerPrefs.GetInt("TapjoyAdapter::LifeTimeTapjoyPointsAwarded::advertiser-1"));
	}

	[Fact]
	public void A_late_tapjoy_reward_is_tracked_as_delayed()
	{
		AdSystemCore ads = start_ads(true);
		ads.show_incentivized("free_coins");
		callback("failedToLoadIncentivized", "AdColony: free_coins");
		callback("failedToLoadIncentivized", "AppLovin: free_coins");
		EngineHost.run_for(31);
		Assert.True(tracked("Ads:IncentivizedDelayed", "Tapjoy"));
	}
}
