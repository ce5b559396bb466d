using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class MetricsTests
{
	private static string SaveDirectory
	{
		get { return Path.Combine(TestGame.DataPath, "gcmetrics"); }
	}

	// A launch of the game with Metrics started, connected or not.
	private static void launch_with_metrics(bool fresh, bool connected)
	{
		if (fresh)
			TestGame.fresh_launch();
		else
			TestGame.launch();
		TestGame.set_static(typeof(NetworkStateManager), "s_currently_connected", connected);
		Metrics.init("advertiser-1");
	}

	private static void track_events(int count)
	{
		for (int i = 0; i < count; ++i)
			Metrics.track_event(new MetricEventData("Event" + i, "Primary", "Secondary", new Dictionary<string, string> { { "k", "v" } }, i));
	}

	[Fact]
	public void Ten_events_make_a_packet_that_a_pause_writes_to_disk()
	{
		launch_with_metrics(true, false);
		Metrics.Instance.GlobalEventData["level"] = "3";
		track_events(12);
		EngineHost.pause(true);

		Assert.Equal(new[] { "11", "9" }, Directory.GetFiles(SaveDirectory).Select(Path.GetFileName).OrderBy(x => x));
		using (JsonDocument packet = JsonDocument.Parse(File.ReadAllText(Path.Combine(SaveDirectory, "9"))))
		{
			JsonElement header = packet.RootElement.GetProperty("header");
			Assert.Equal(1, header.GetProperty("data_version").GetInt32());
			Assert.Equal("placeholder-app-id", header.GetProperty("app_id").GetString());
			Assert.Equal("advertiser-1", header.GetProperty("advertiser_id").GetString());
			Assert.Equal("", header.GetProperty("user_id").GetString());
			Assert.Equal(1, header.GetProperty("session_num").GetInt32());
			Assert.Equal(9, header.GetProperty("packet_id").GetInt64());

			JsonElement[] events = packet.RootElement.GetProperty("events_block").EnumerateArray().ToArray();
			Assert.Equal(10, events.Length);
			Assert.Equal("Primary:Secondary:Event3", events[3].GetProperty("name").GetString());
			Assert.Equal("3", events[3].GetProperty("event_value").GetString());
			Assert.Equal("v", events[3].GetProperty("event_data").GetProperty("k").GetString());
			Assert.Equal("{\"level\":\"3\"}", events[3].GetProperty("global_data").GetString());
			Assert.Equal(3, events[3].GetProperty("id").GetInt64());
		}

		track_events(5100);
		EngineHost.pause(true);
		Assert.Equal(500, Directory.GetFiles(SaveDirectory).Length);
	}

	[Fact]
	public void Packets_on_disk_go_to_the_server_after_the_next_launch()
	{
		TestGame.start_game_server();
		launch_with_metrics(true, false);
		track_events(20);
		EngineHost.pause(true);
		PlayerPrefs.Save();
		Assert.Equal(2, Directory.GetFiles(SaveDirectory).Length);

		// Connected, but nothing answers at the server root: the packets are kept.
		string root = GameSettings.get_string("ServerRoot");
		GameSettings.Values["ServerRoot"] = "http://127.0.0.1:1/";
		try
		{
			launch_with_metrics(false, true);
			TestGame.run_until(() => false, 5);
		}
		finally
		{
			GameSettings.Values["ServerRoot"] = root;
		}
		Assert.Equal(2, Directory.GetFiles(SaveDirectory).Length);

		launch_with_metrics(false, true);
		string[] sent = { Path.Combine(TestGame.PacketPath, "9"), Path.Combine(TestGame.PacketPath, "19") };
		foreach (string file in sent)
			File.Delete(file);
		TestGame.run_until(() => File.Exists(sent[0]), 30);
		Assert.False(File.Exists(sent[1]));
		TestGame.run_until(() => Directory.GetFiles(SaveDirectory).Length == 0, 30);
		Assert.True(File.Exists(sent[1]));
		Assert.Empty(Directory.GetFiles(SaveDirectory));
		Assert.Contains("\"packet_id\":19", File.ReadAllText(sent[1]));
	}

	private class ServerCall : GCMetricsServerCall
	{
		public ServerCall() : base(7) { }

		public StatusCode answer(Hashtable response)
		{
			process_server_response(response);
			return Status;
		}
	}

	private static Hashtable error(int code)
	{
		return new Hashtable { { GCServerCall.ERROR_STR_KEY, "error" }, { GCServerCall.ERROR_CODE, code } };
	}

	private static Hashtable success(object packet_id)
	{
		return new Hashtable { { GCServerCall.SUCCESS_KEY, true }, { GCServerCall.DATA_KEY, new Hashtable { { "packet_id", packet_id } } } };
	}

	[Fact]
	public void Server_answers_decide_whether_a_packet_is_sent_again()
	{
		Assert.Equal(GCMetricsServerCall.StatusCode.Success, new ServerCall().answer(success(7.0)));
		Assert.Equal(GCMetricsServerCall.StatusCode.FailDontRetry, new ServerCall().answer(success(8.0)));
		Assert.Equal(GCMetricsServerCall.StatusCode.FailDontRetry, new ServerCall().answer(new Hashtable { { GCServerCall.SUCCESS_KEY, false } }));
		Assert.Equal(GCMetricsServerCall.StatusCode.FailRetry, new ServerCall().answer(error(15)));
		Assert.Equal(GCMetricsServerCall.StatusCode.FailDontRetry, new ServerCall().answer(error(13)));
	}
}
