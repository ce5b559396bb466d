using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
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
		set_static(typeof(NetworkStateManager), "on_date_set_event", null);
		set_static(typeof(NetworkTime), "s_is_initialized", false);
		typeof(NetworkTime).GetProperty("IsLoginDateSet").SetValue(null, false);
		set_static(typeof(Metrics), "s_instance", null);
		SessionManager.set_start_new_session_on_resume(true);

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
