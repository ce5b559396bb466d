using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	private static IEnumerator wait_seconds(float seconds, List<string> log, string name)
	{
		yield return new WaitForSeconds(seconds);
		log.Add(name);
	}

	private static IEnumerator throw_after_a_frame()
	{
		yield return null;
		throw new InvalidOperationException("broken");
	}

	[Fact]
	public void Sessions_count_across_launches_and_a_resume_can_stay_in_the_session()
	{
		TestGame.fresh_launch();
		Assert.Equal(1, SessionManager.get_num_sessions_played());
		PlayerPrefs.Save();

		TestGame.launch();
		List<bool> resumes = new List<bool>();
		SessionManager.OnApplicationResumeEvent += resumes.Add;
		Assert.Equal(2, SessionManager.get_num_sessions_played());

		SessionManager.set_start_new_session_on_resume(false);
		EngineHost.pause(true);
		EngineHost.pause(false);
		Assert.Equal(2, SessionManager.get_num_sessions_played());

		EngineHost.pause(true);
		EngineHost.pause(false);
		Assert.Equal(3, SessionManager.get_num_sessions_played());
		Assert.Equal(new[] { false, true }, resumes);
	}

	[Fact]
	public void Coroutines_run_per_owner_and_name_on_a_growing_pool()
	{
		TestGame.fresh_launch();
		List<string> log = new List<string>();
		object owner = new object();
		for (int i = 0; i < CoroutineManager.NUM_COROUTINE_SLOTS + 1; ++i)
			Assert.True(CoroutineManager.Instance.start_coroutine(owner, "wait" + i, wait_seconds(1, log, "wait" + i)));
		Assert.False(CoroutineManager.Instance.start_coroutine(owner, "wait0", wait_seconds(1, log, "again")));
		Assert.True(CoroutineManager.Instance.start_coroutine(new object(), "wait0", wait_seconds(1, log, "other owner")));

		CoroutineManager.Instance.stop_coroutine(owner, "wait1");
		EngineHost.run_for(1.5f);
		Assert.Equal(CoroutineManager.NUM_COROUTINE_SLOTS + 1, log.Count);
		Assert.DoesNotContain("wait1", log);

		Assert.True(CoroutineManager.Instance.start_coroutine(owner, "wait0", wait_seconds(1, log, "reused")));
		CoroutineManager.Instance.stop_all_coroutines();
		EngineHost.run_for(1.5f);
		Assert.DoesNotContain("reused", log);

		CoroutineThrowable throwable = new CoroutineThrowable(throw_after_a_frame());
		CoroutineManager.Instance.start_coroutine(owner, "throws", throwable.coroutine());
		EngineHost.run_for(0.5f);
		Assert.Equal("broken", throwable.CoroutineException.Message);
		Assert.True(CoroutineManager.Instance.start_coroutine(owner, "throws", wait_seconds(0, log, "after")));
	}

	[Fact]
	public void Url_data_gives_the_current_platforms_url_and_package()
	{
		TestGame.fresh_launch();
		Assert.Equal("com.example.prizeclawtwo", URLData.Instance.get_package_by_app_type(AppType.PrizeClawTwo));
		Assert.Equal("https://market.example/details?id=com.example.coindozer", URLData.CoinDozerMarketplaceURL);
	}

	[Fact]
	public void Android_helpers_call_the_device_plugins()
	{
		TestGame.fresh_launch();
		string output = TestGame.capture(() =>
		{
			_ = new GooglePlayServices().IsInstalled;
			_ = new GooglePlayServices().HasUserDeclinedInstall;
			UtilityToolsAndroid.openMarket("com.example.slotz", false);
		});
		Assert.Contains("[device] com.dalratec.GooglePlayServicesActivityListener.is_google_play_available()", output);
		Assert.Contains("[device] com.dalratec.GooglePlayServicesActivityListener.has_user_declined_install()", output);
		Assert.Contains("[device] com.dalratec.UtilityToolsPlugin.OpenMarket(com.example.slotz, 0)", output);
	}

	private class FailingCheck
	{
		public UnitTest.TestException assert_true(bool condition)
		{
			return condition ? null : new UnitTest.TestException("not true") { Description = "assert_true" };
		}
	}

	[Fact]
	public void Test_exception_keeps_the_asserts_frame_and_the_reporter_reads_it()
	{
		UnitTest.TestException error = null;
		Action the_test = () => { error = new FailingCheck().assert_true(false); };
		the_test();
		Assert.Contains("Test_exception", error.StackFrame.GetMethod().Name);

		DefaultTestReporter reporter = new DefaultTestReporter();
		Assert.False(reporter.run(() => throw error));
		Assert.Equal("Failed: not true", reporter.Result);
		Assert.True(reporter.run(() => { }));
	}

	[Fact]
	public void Json_decodes_objects_arrays_and_numbers_as_the_scripts_read_them()
	{
		Hashtable table = JSONUtility.decode_json("{\"a\":[1,\"x\",true,null],\"b\":{\"c\":2.5}}") as Hashtable;
		Assert.Equal(new object[] { 1.0, "x", true, null }, (table["a"] as ArrayList).ToArray());
		Assert.Equal(2.5, (table["b"] as Hashtable)["c"]);
		Assert.Null(JSONUtility.decode_json("{broken"));
		Assert.Equal("{\"k\":\"v\"}", new Dictionary<string, string> { { "k", "v" } }.to_json());
	}

	[Fact]
	public void App_ids_are_found_by_enum_and_by_name()
	{
		Assert.True(AppIDs.has_string_id(ValidAppIDs.MoPubInterstitialID));
		Assert.Equal("placeholder-mopub-exit-interstitial", AppIDs.get_string_id(AppIDs.get_app_id_name_by_enum(ValidAppIDs.MoPubInterstitialID) + "_exit_placement"));
		Assert.False(AppIDs.has_string_id(ValidAppIDs.AndroidPublicKey));
		Assert.False(AppIDs.has_string_id("NoSuchID"));
	}

	[Fact]
	public void A_listener_added_after_the_advertiser_id_is_known_hears_it()
	{
		List<string> heard = new List<string>();
		DeviceUtilities.set_advertiser_id("device-1");
		DeviceUtilities.OnAdvertiserIDObtained += heard.Add;
		DeviceUtilities.OnAdvertiserIDObtained -= heard.Add;
		Assert.Equal(new[] { "device-1" }, heard);
	}

	private class Layer : IInputLayer
	{
		public List<string> m_log;
		public string m_name;
		public bool m_continue;

		public bool should_continue_processing(List<TouchResult> touches)
		{
			m_log.Add(m_name + ":" + touches.Count);
			return m_continue;
		}
	}

	[Fact]
	public void Input_layers_get_the_touches_last_added_first_until_one_stops_them()
	{
		TestGame.fresh_launch();
		List<string> log = new List<string>();
		InputManager.add_input_layer(new Layer { m_log = log, m_name = "bottom", m_continue = true });
		InputManager.add_input_layer(new Layer { m_log = log, m_name = "middle", m_continue = false });
		InputManager.add_input_layer(new Layer { m_log = log, m_name = "top", m_continue = true });
		EngineHost.touch(new Vector2(1, 1), TouchPhase.Ended);
		EngineHost.step(0.1f);
		Assert.Equal(new[] { "top:1", "middle:1" }, log);
	}
}
