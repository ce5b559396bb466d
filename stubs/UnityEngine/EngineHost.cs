/*
 * Stand-in for the Unity engine: the host's part. It launches the "game" on a data folder and a
 * Resources folder, steps frames, pauses, resumes, quits and injects touches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool HasQuit { get; internal set; }

		// A new launch: every object of the last one is gone, the clock restarts and PlayerPrefs
		// are read back from the data folder.
		public static void launch(string persistent_data_path, string resources_path)
		{
			foreach (GameObject game_object in GameObject.s_live.ToList())
				Object.Destroy(game_object);

			Directory.CreateDirectory(persistent_data_path);
			Application.persistentDataPath = persistent_data_path;
			Resources.s_root = resources_path;
			Time.s_time = 0;
			Time.deltaTime = 0;
			HasQuit = false;
			Input.s_touches.Clear();
			PlayerPrefs.load();
		}

		// One frame: Start for new behaviours, Update for all, then the coroutines.
		public static void step(float delta_time)
		{
			Time.deltaTime = delta_time;
			Time.s_time += delta_time;

			foreach (MonoBehaviour behaviour in live_behaviours())
			{
				if (behaviour.m_destroyed)
					continue;
				// As in Unity, an exception is logged and the frame goes on.
				try
				{
					if (!behaviour.m_started)
					{
						behaviour.m_started = true;
						behaviour.invoke("Start", null, false);
					}
					behaviour.invoke("Update", null, false);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogError(e.InnerException);
				}
			}

			foreach (MonoBehaviour behaviour in live_behaviours())
			{
				foreach (Coroutine coroutine in behaviour.m_coroutines.ToList())
				{
					if (!behaviour.m_destroyed && !coroutine.is_waiting())
						coroutine.step();
				}
			}

			Input.s_touches.Clear();
		}

		public static void run_for(float seconds, float delta_time = 0.1f)
		{
			for (float elapsed = 0; elapsed < seconds && !HasQuit; elapsed += delta_time)
				step(delta_time);
		}

		public static void pause(bool paused)
		{
			send_to_all("OnApplicationPause", paused);
		}

		public static void touch(Vector2 position, TouchPhase phase)
		{
			Input.s_touches.Add(new Touch { position = position, phase = phase });
		}

		internal static void quit()
		{
			send_to_all("OnApplicationQuit", null);
			PlayerPrefs.Save();
			HasQuit = true;
		}

		private static void send_to_all(string method_name, object value)
		{
			foreach (GameObject game_object in GameObject.s_live.ToList())
			{
				foreach (Component component in game_object.m_components.ToList())
					component.invoke(method_name, value, true);
			}
		}

		private static List<MonoBehaviour> live_behaviours()
		{
			return GameObject.s_live.ToList().SelectMany(x => x.m_components.OfType<MonoBehaviour>()).ToList();
		}
	}
}
