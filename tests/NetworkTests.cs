using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Against chrony on 127.0.0.1 (the settings' NtpServer), started by test.sh.
public class NetworkTests
{
	private const string SAVED_DATE_KEY = "NetworkStateManager::LastNetworkDate";

	private static void connect()
	{
		bool connected = false;
		Action<bool> listener = x => connected = x;
		NetworkStateManager.OnConnectedEvent += listener;
		TestGame.run_until(() => connected, 12);
		NetworkStateManager.OnConnectedEvent -= listener;
		Assert.True(connected);
		// The next reachability test starts at once; let it end before asking for the date.
		System.Threading.Thread.Sleep(100);
	}

	[Fact]
	public void Connectivity_is_reported_after_the_test_interval_and_checked_on_resume()
	{
		TestGame.fresh_launch();
		List<bool> reports = new List<bool>();
		NetworkStateManager.OnConnectedEvent += reports.Add;
		TestGame.run_until(() => reports.Count > 0, 9.5f);
		Assert.Empty(reports);
		TestGame.run_until(() => reports.Count > 0, 1);
		Assert.Equal(new[] { true }, reports);

		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", false);
		EngineHost.pause(true);
		EngineHost.pause(false);
		NetworkStateManager.OnConnectedEvent -= reports.Add;
		Assert.Equal(new[] { true, false }, reports);
	}

	[Fact]
	public void The_network_date_is_the_servers_utc_date_and_is_raised_again_when_busy_or_offline()
	{
		TestGame.fresh_launch();
		connect();
		List<DateTime> dates = new List<DateTime>();
		NetworkStateManager.on_date_set_event += dates.Add;
		NetworkStateManager.query_network_date();
		TestGame.run_until(() => dates.Count > 0, 5);
		Assert.Single(dates);
		Assert.Equal(DateTimeKind.Utc, dates[0].Kind);
		Assert.InRange((dates[0] - DateTime.UtcNow).TotalSeconds, -5, 5);

		// While a request runs, and offline, the last date is raised again at once.
		TestGame.set_static(typeof(NetworkStateManager), "s_in_progress", true);
		NetworkStateManager.query_network_date();
		NetworkStateManager.stop();
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", false);
		NetworkStateManager.query_network_date();

		// When no server answers, the last date is raised again once the request ends.
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", true);
		GameSettings.Values["NtpServer"] = "127.0.0.2";
		try
		{
			NetworkStateManager.query_network_date();
			TestGame.run_until(() => dates.Count > 3, 5);
		}
		finally
		{
			GameSettings.Values["NtpServer"] = "127.0.0.1";
		}
		NetworkStateManager.on_date_set_event -= dates.Add;
		Assert.Equal(new[] { dates[0], dates[0], dates[0], dates[0] }, dates);
	}

	[Fact]
	public void Network_time_accepts_only_later_dates_projects_them_and_saves_them()
	{
		TestGame.fresh_launch();
		DateTime saved = DateTime.UtcNow.AddDays(1);
		PlayerPrefs.SetString(SAVED_DATE_KEY, saved.ToBinary().ToString());
		int successes = 0, failures = 0;
		Action<DateTime> on_success = x => successes++;
		Action on_failure = () => failures++;
		NetworkTime.on_date_query_success_event += on_success;
		NetworkTime.on_date_query_fail_event += on_failure;

		NetworkTime.initialize();
		Assert.Equal(saved, NetworkTime.LastConfirmedDate);
		TestGame.run_until(() => failures > 0, 15);
		Assert.Equal(1, failures);
		Assert.False(NetworkTime.IsLoginDateSet);

		// Unconfirmed, it asks again after two minutes of frames; the server's date is now later.
		TestGame.run_until(() => successes > 0, 115);
		Assert.Equal(0, successes);
		TestGame.run_until(() => successes > 0, 10);
		Assert.Equal(1, successes);
		Assert.True(NetworkTime.IsLoginDateSet);

		DateTime projected = NetworkTime.ProjectedDate;
		EngineHost.run_for(5);
		Assert.Equal(5, (NetworkTime.ProjectedDate - projected).TotalSeconds, 0);

		EngineHost.pause(true);
		DateTime saved_on_pause = NetworkTime.ProjectedDate;
		PlayerPrefs.Save();
		NetworkTime.on_date_query_success_event -= on_success;
		NetworkTime.on_date_query_fail_event -= on_failure;

		TestGame.launch();
		NetworkTime.initialize();
		Assert.Equal(saved_on_pause, NetworkTime.LastConfirmedDate);
	}
}
