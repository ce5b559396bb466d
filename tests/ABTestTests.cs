using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using LeanplumSDK;
using UnityEngine;
using Xunit;

public class ABTestTests
{
	private static readonly ABVariableArrayFloat s_test_floats = new ABVariableArrayFloat("TestFloats", new[] { 9f });

	// The remote testing service answers these values (its stand-in reads them from a file).
	private static void answer(string json)
	{
		Leanplum.VariablesFile = Path.Combine(TestGame.DataPath, "leanplum-answer.json");
		File.WriteAllText(Leanplum.VariablesFile, json);
	}

	private static ABTestManager initialized_manager()
	{
		ABTestManager manager = new ABTestManager();
		manager.initialize("advertiser-1");
		EngineHost.step(0.1f);
		return manager;
	}

	[Fact]
	public void The_service_starts_once_with_the_core_attributes_kept_from_the_first_launch()
	{
		TestGame.fresh_launch();
		answer("{}");
		ABTestManager manager = new ABTestManager();
		manager.advance_to_state("Early");
		manager.begin_pause_state();
		manager.initialize("advertiser-1");
		Assert.Equal(1f, Leanplum.UserAttributes["first_run_version"]);
		Assert.Equal(1f, Leanplum.UserAttributes["current_version"]);
		Assert.Equal("GooglePlay", Leanplum.UserAttributes["platform"]);
		manager.initialize("advertiser-2", new Dictionary<string, object> { { "second", true } });
		Assert.False(Leanplum.UserAttributes.ContainsKey("second"));
		manager.advance_to_state("Shop", "info");
		Assert.DoesNotContain("Early", Leanplum.States);
		Assert.Equal("Shop", Leanplum.States.Last());

		PlayerPrefs.Save();
		TestGame.launch();
		GameSettings.Values["Version"] = 2.0;
		GameSettings.Values["Amazon"] = true;
		try
		{
			new ABTestManager().initialize("advertiser-1");
		}
		finally
		{
			GameSettings.Values["Version"] = 1.0;
			GameSettings.Values["Amazon"] = false;
		}
		Assert.Equal(1f, Leanplum.UserAttributes["first_run_version"]);
		Assert.Equal(2f, Leanplum.UserAttributes["current_version"]);
		Assert.Equal("Amazon", Leanplum.UserAttributes["platform"]);

		TestGame.launch(editor: true);
		new ABTestManager().initialize("advertiser-1");
		Assert.Equal("Standalone", Leanplum.UserAttributes["platform"]);

		int updates = 0;
		Action on_update = () => updates++;
		Leanplum.VariablesChanged += on_update;
		manager.set_user_id("user-7");
		EngineHost.step(0.1f);
		Leanplum.VariablesChanged -= on_update;
		Assert.Equal("user-7", Leanplum.UserId);
		Assert.Equal(1, updates);
	}

	[Fact]
	public void Remote_values_are_read_through_their_wrappers_with_fallbacks()
	{
		ABVariableArrayFloat test_floats = s_test_floats; // defined before the service answers, as the game's are
		TestGame.fresh_launch();
		answer("{\"DozerDollarEarnedMultiplier\": \"lots\", \"CoinWeights\": {\"Blue\": {\"Max\": 80}}, \"DozerDollarStartingAmount\": -3, \"DozerDollarCoinCooldownAmount\": 9, \"TestFloats\": \"1.5,x,2\"," +
			" \"Shop\": {\"PrimaryCurrency\": {\"Tier1\": {\"Value\": 75}}}, \"CoinShopFTUEEnabled\": true}");
		int changes = 0;
		Action on_change = () => changes++;
		ABVariables.DOZER_DOLLAR_COIN_COOLDOWN.OnValueChanged += on_change;
		initialized_manager();
		ABVariables.DOZER_DOLLAR_COIN_COOLDOWN.OnValueChanged -= on_change;

		Assert.Equal(1, changes);
		Assert.Equal(9, ABVariables.get_int("DozerDollarCoinCooldownAmount"));
		Assert.Equal(5, ABVariables.DOZER_DOLLAR_STARTING_AMOUNT.Value);
		Assert.Equal(new[] { 1.5f, 0f, 2f }, test_floats.Value);
		Assert.Equal(75, ABVariables.get_shop_value_int(ABVariables.PRIMARY_CURRENCY_KEY, ABVariables.TIER_1_KEY, ABVariables.VALUE_KEY));
		Assert.Equal(300, ABVariables.get_shop_value_int(ABVariables.PRIMARY_CURRENCY_KEY, ABVariables.TIER_2_KEY, ABVariables.VALUE_KEY));
		Assert.Equal(80, ABVariables.get_coin_weights_value((int)MachineType.COIN_DOZER, "Blue", ABVariables.MAX_KEY));
		Assert.Equal(500, ABVariables.get_coin_weights_value((int)MachineType.COIN_DOZER, "Red", ABVariables.MAX_KEY));
		Assert.True(ABVariables.get_bool("CoinShopFTUEEnabled"));
		Assert.IsType<ABVariableBool>(ABVariables.find("CoinShopFTUEEnabled"));
		Assert.Equal(0, ABVariables.get_int("NoSuchVariable"));

		// Defaults that the service variable can't be defined from are read as they are.
		Assert.Equal(new[] { "a", null }, new ABVariableArrayString("TestNullItem", new[] { "a", null }).Value);
		Assert.Null(new ABVariableArrayInt("TestNullInts", null).Value);
		Assert.Null(new ABVariableArrayFloat("TestNullFloats", null).Value);
		Assert.Null(new ABVariableArrayBool("TestNullBools", null).Value);

		// A decimal comma in the device's culture doesn't split the defaults.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Assert.Equal(new[] { 1.5f, 2f }, new ABVariableArrayFloat("TestCommaFloats", new[] { 1.5f, 2f }).Value);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void Disabled_events_are_read_before_downloads_finish()
	{
		TestGame.fresh_launch();
		answer("{\"DisabledMetricEvents\": \"a,,b, c\"}");
		ABTestManager manager = new ABTestManager();
		List<bool> seen = new List<bool>();
		Action on_finished = () => seen.AddRange(new[] { manager.is_event_enabled("a"), manager.is_event_enabled("b"), manager.is_event_enabled(" c"), manager.is_event_enabled("c") });
		ABTestManager.OnDownloadsFinished += on_finished;
		manager.initialize("advertiser-1");
		EngineHost.step(0.1f);
		ABTestManager.OnDownloadsFinished -= on_finished;
		Assert.Equal(new[] { false, false, false, true }, seen);
	}

	[Fact]
	public void Changed_variables_are_reported_in_chunks_once_metrics_start()
	{
		TestGame.fresh_launch();
		answer("{}");
		ABTestManager manager = initialized_manager();
		manager.set_user_id("user-7");
		EngineHost.step(0.1f);
		Metrics.init("advertiser-1");

		List<string> names = new List<string>();
		foreach (KeyValuePair<string, string> tracked in TestGame.tracked_events())
		{
			if (tracked.Key != "ABTest:Variables")
				continue;
			string chunk = JsonDocument.Parse(tracked.Value).RootElement.GetProperty("Variables").GetString();
			Assert.True(chunk.Length < 1400);
			names.AddRange(JsonDocument.Parse(chunk).RootElement.EnumerateObject().Select(x => x.Name));
		}
		Assert.Equal(ABTestManager.get_all_ab_variable_data().Select(x => x.LeanplumName).OrderBy(x => x), names.OrderBy(x => x));
	}

	[Fact]
	public void Variables_json_is_split_under_the_limit_and_drops_pairs_too_long_for_it()
	{
		ABVariables.initialize();
		List<string> chunks = ABTestManager.get_all_variables_as_json(60);
		Assert.All(chunks, x => Assert.True(x.Length < 60));
		string all = string.Join(",", chunks);
		Assert.Contains("\"CasinoEnabled\":true", all);
		Assert.DoesNotContain("\"Shop\"", all);
		Assert.True(chunks.Count > 1);
	}
}
