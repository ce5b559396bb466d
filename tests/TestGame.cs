using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game's scripts on the engine stand-in, as a launch of the game on a device would.
public static class TestGame
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	public static readonly string PacketPath = DataPath + "-server-packets";

	private static Process s_server;

	// A launch with nothing saved from earlier ones.
	public static void fresh_launch(bool editor = false)
	{
		if (Directory.Exists(DataPath))
			Directory.Delete(DataPath, true);
		launch(editor);
	}

	// The next launch, a new process: PlayerPrefs and files of the last one are kept.
	public static void launch(bool editor = false)
	{
		NetworkStateManager.stop();
		set_static(typeof(NetworkStateManager), "s_currently_connected", false);
		set_static(typeof(NetworkStateManager), "s_previously_connected", false);
		set_static(typeof(NetworkStateManager), "s_network_date", new DateTime());
		set_static(typeof(NetworkTime), "s_is_initialized", false);
		typeof(NetworkTime).GetProperty("IsLoginDateSet").SetValue(null, false);
		set_static(typeof(Metrics), "s_instance", null);
		set_static(typeof(AdSystemConfig), "s_instance", null);
		set_static(typeof(AdSystemCore), "s_interstitial_mediation", null);
		set_static(typeof(AdSystemCore), "s_incentivized_mediation", null);
		typeof(AdSystemCore).GetProperty("QuitOnInterstitial", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		set_static(typeof(TapjoyPlugin), "s_points", 0);
		SessionManager.set_start_new_session_on_resume(true);
		LeanplumSDK.Leanplum.VariablesFile = null;
		foreach (Type type in new[] { typeof(NetworkStateManager), typeof(NetworkTime), typeof(Metrics), typeof(AdSystemCore), typeof(InternalBanner),
			typeof(ABTestManager), typeof(IAPOffer), typeof(TapjoyPlugin), typeof(GoogleIABManager), typeof(LeanplumSDK.Leanplum) })
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType))
					field.SetValue(null, null);
			}
		}

		Application.isEditor = editor;
		Application.platform = editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android;
		EngineHost.launch(DataPath, Path.Combine(AppContext.BaseDirectory, "Resources"));
		new GameObject(CoroutineManager.COROUTINE_MANAGER_NAME).AddComponent<CoroutineManager>();
	}

	// What the game printed meanwhile.
	public static string capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// The names and data of the events tracked so far, as a pause writes them to disk.
	public static List<KeyValuePair<string, string>> tracked_events()
	{
		EngineHost.pause(true);
		List<KeyValuePair<string, string>> events = new List<KeyValuePair<string, string>>();
		foreach (string file in Directory.GetFiles(Path.Combine(DataPath, "gcmetrics")))
		{
			using (JsonDocument packet = JsonDocument.Parse(File.ReadAllText(file)))
			{
				foreach (JsonElement tracked in packet.RootElement.GetProperty("events_block").EnumerateArray())
				{
					JsonElement data;
					tracked.TryGetProperty("event_data", out data);
					events.Add(new KeyValuePair<string, string>(tracked.GetProperty("name").GetString(), data.ValueKind == JsonValueKind.Object ? data.GetRawText() : null));
				}
			}
		}
		return events;
	}

	public static void run_until(Func<bool> done, float seconds)
	{
		for (float elapsed = 0; elapsed < seconds && !done(); elapsed += 0.1f)
		{
			EngineHost.step(0.1f);
			System.Threading.Thread.Sleep(10);
		}
	}

	public static void set_static(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	// The game-server stand-in, started once for the test run and stopped by its pid at the end.
	public static void start_game_server()
	{
		if (s_server != null)
			return;
		s_server = Process.Start(new ProcessStartInfo("dotnet", "GameServer.dll --port 8642 --dir " + PacketPath)
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardOutput = true
		});
		s_server.StandardOutput.ReadLine();
		AppDomain.CurrentDomain.ProcessExit += (sender, args) => s_server.Kill();
	}
}
