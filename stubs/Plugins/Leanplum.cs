/*
 * Stand-in for the remote testing service's SDK (Leanplum), a small working replacement. The
 * service's answer is a JSON file of variable values named by Leanplum.VariablesFile (the host's
 * choice; none means no remote values). Start and ForceContentUpdate read it on the next frame, as
 * an answer from the network would come: each value is converted to its variable's type and set
 * (a dictionary's keys are merged into its default; a value that can't be converted is logged and
 * its variable kept), ValueChanged is raised for each variable that changed, then VariablesChanged,
 * VariablesChangedAndNoDownloadsPending and Started(true). The user id, attributes, states and
 * purchases it is given are kept for the session and printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace LeanplumSDK
{
	public abstract class LeanplumSDKObject
	{
	}

	public class LeanplumNative : LeanplumSDKObject
	{
	}

	public class LeanplumAndroid : LeanplumSDKObject
	{
	}

	public static class LeanplumFactory
	{
		public static LeanplumSDKObject SDK { get; set; }
	}

	public interface ISocketUtils
	{
	}

	public class SocketUtils : ISocketUtils
	{
	}

	public static class SocketUtilsFactory
	{
		public static ISocketUtils Utils { get; set; }
	}

	public abstract class Var
	{
		internal static Dictionary<string, Var> s_variables = new Dictionary<string, Var>();

		public static Var<T> Define<T>(string name, T default_value)
		{
			Var<T> variable = new Var<T>(name, default_value);
			s_variables[name] = variable;
			return variable;
		}

		internal abstract void apply(string name, JsonElement remote);
	}

	public class Var<T> : Var
	{
		public event Action ValueChanged;

		public T Value { get; private set; }

		private readonly T m_default_value;

		internal Var(string name, T default_value)
		{
			Value = m_default_value = default_value;
		}

		internal override void apply(string name, JsonElement remote)
		{
			object value;
			try
			{
				if (typeof(T) == typeof(Dictionary<string, object>))
					value = merge(m_default_value as Dictionary<string, object>, remote);
				else if (typeof(T) == typeof(string))
					value = remote.ValueKind == JsonValueKind.String ? remote.GetString() : remote.GetRawText();
				else
					value = Convert.ChangeType(read(remote), typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (SystemException e)
			{
				Debug.LogError("[Leanplum] " + name + " keeps its value: " + e.Message);
				return;
			}

			// A remote dictionary always counts as a change.
			bool changed = value is IDictionary<string, object> || !Equals(Value, value);
			Value = (T)value;
			if (changed && ValueChanged != null)
				ValueChanged();
		}

		private static Dictionary<string, object> merge(Dictionary<string, object> into, JsonElement remote)
		{
			Dictionary<string, object> merged = new Dictionary<string, object>(into);
			foreach (JsonProperty pair in remote.EnumerateObject())
			{
				object current;
				merged.TryGetValue(pair.Name, out current);
				merged[pair.Name] = current is Dictionary<string, object> && pair.Value.ValueKind == JsonValueKind.Object ? merge((Dictionary<string, object>)current, pair.Value) : read(pair.Value);
			}
			return merged;
		}

		private static object read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(x => x.Name, x => read(x.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(read).ToList();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.String:
					return element.GetString();
				default:
					return null;
			}
		}
	}

	public static class Leanplum
	{
		private const string ANSWER_OBJECT_NAME = "LeanplumAnswer";

		// The host's choice of the service's answer.
		public static string VariablesFile { get; set; }

		public static string UserId { get; private set; }
		public static Dictionary<string, object> UserAttributes { get; private set; } = new Dictionary<string, object>();
		public static List<string> States { get; private set; } = new List<string>();
		public static List<string> Purchases { get; private set; } = new List<string>();

		public static event Action VariablesChanged;
		public static event Action VariablesChangedAndNoDownloadsPending;
		public static event Action<bool> Started;

		public static void SetAppVersion(string version) { log("app version " + version); }
		public static void SetDeviceId(string device_id) { log("device id " + device_id); }
		public static void SetAppIdForDevelopmentMode(string app_id, string key) { log("development app " + app_id); }
		public static void SetAppIdForProductionMode(string app_id, string key) { log("production app " + app_id); }
		public static void SetNetworkTimeout(int start_seconds, int download_seconds) { log("network timeout " + start_seconds + "/" + download_seconds); }

		public static void Start(Dictionary<string, object> attributes)
		{
			SetUserAttributes(attributes);
			ForceContentUpdate();
		}

		public static void SetUserAttributes(Dictionary<string, object> attributes)
		{
			foreach (KeyValuePair<string, object> pair in attributes)
				UserAttributes[pair.Key] = pair.Value;
			log("user attributes " + string.Join(", ", UserAttributes.Select(x => x.Key + "=" + x.Value)));
		}

		public static void SetUserId(string user_id)
		{
			UserId = user_id;
			log("user id " + user_id);
		}

		// The answer comes on the next frame, as one from the network would.
		public static void ForceContentUpdate()
		{
			if (GameObject.Find(ANSWER_OBJECT_NAME) == null)
				new GameObject(ANSWER_OBJECT_NAME).AddComponent<LeanplumAnswer>();
		}

		public static void AdvanceTo(string state) { AdvanceTo(state, null, null); }
		public static void AdvanceTo(string state, Dictionary<string, object> parameters) { AdvanceTo(state, null, parameters); }
		public static void AdvanceTo(string state, string info) { AdvanceTo(state, info, null); }

		public static void AdvanceTo(string state, string info, Dictionary<string, object> parameters)
		{
			States.Add(state);
			log("state " + state + (info != null ? " (" + info + ")" : string.Empty));
		}

		public static void PauseState() { log("state paused"); }
		public static void ResumeState() { log("state resumed"); }

		public static void TrackGooglePlayPurchase(string item, long price_micros, string currency, string receipt, string signature)
		{
			Purchases.Add(item);
			log("purchase " + item + " " + price_micros + " " + currency);
		}

		internal static void deliver_content()
		{
			if (!string.IsNullOrEmpty(VariablesFile))
			{
				using (JsonDocument answer = JsonDocument.Parse(File.ReadAllText(VariablesFile)))
				{
					foreach (JsonProperty value in answer.RootElement.EnumerateObject())
					{
						Var variable;
						if (Var.s_variables.TryGetValue(value.Name, out variable))
							variable.apply(value.Name, value.Value);
					}
				}
			}

			log("variables received");
			if (VariablesChanged != null)
				VariablesChanged();
			if (VariablesChangedAndNoDownloadsPending != null)
				VariablesChangedAndNoDownloadsPending();
			if (Started != null)
				Started(true);
		}

		private static void log(string message)
		{
			Debug.Log("[Leanplum] " + message);
		}
	}

	internal class LeanplumAnswer : MonoBehaviour
	{
		private void Update()
		{
			Destroy(gameObject);
			Leanplum.deliver_content();
		}
	}
}
