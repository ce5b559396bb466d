/*
 * Starts the remote testing service once, with the advertiser id as device id, a key chosen by
 * build type, and core user attributes for the first-run version, the current version and the
 * platform. It then turns service callbacks into game state. When variables settle with no
 * downloads pending, it reads a comma-separated remote list of event names into the set that
 * is_event_enabled checks, then raises OnDownloadsFinished. When variables change, it waits for
 * Metrics to initialize, collects every tunable by reflection over ABVariables, and sends the
 * collected values as JSON chunks under a size limit. The state-advance, pause and attribute
 * wrappers do nothing until initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using LeanplumSDK;
using UnityEngine;
using Random = UnityEngine.Random;

public class ABTestManager : Singleton<ABTestManager>
{
	/// <summary>
	/// Pairs one tunable's remote key and raw service value with its ABVariables field name and the
	/// value its wrapper exposes after parsing or range checks; get_all_ab_variable_data builds
	/// these.
	/// </summary>
	public class ABVariableData
	{
		public string LeanplumName = string.Empty;

		public object LeanplumValue;

		public string LocalName = string.Empty;

		public object LocalValue;

		public ABVariableData(string leanplum_name, string local_name, object leanplum_value, object local_value)
		{
			LeanplumName = leanplum_name;
			LocalName = local_name;
			LeanplumValue = leanplum_value;
			LocalValue = local_value;
		}
	}

	private const string PLATFORM_ATTRIBUTE_KEY = "platform";

	private const string CURRENT_VERSION_ATTRIBUTE_KEY = "current_version";

	private const string FIRST_RUN_VERSION_ATTRIBUTE_KEY = "first_run_version";

	/// <summary>
	/// PlayerPrefs key for the version of the first launch, so first_run_version stays fixed across
	/// updates.
	/// </summary>
	private const string FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY = "CT.Leanplum.FirstRunVersion";

	private HashSet<string> m_disabled_event_names = new HashSet<string>();
	/// <summary>
	/// The backing delegate is static, so handlers added through OnDownloadsFinished are shared by
	/// all callers and run each time variables settle with no downloads pending.
	/// </summary>
	private static Action s_on_downloads_finished = null;

	// -------------------------------------------------------
	public static event Action OnDownloadsFinished
	{
		add
		{
			s_on_downloads_finished += value;
		}
		remove
		{
			s_on_downloads_finished -= value;
		}
	}

	/// <summary>
	/// Set at the very end of initialize; the wrappers that check it do nothing while it is false,
	/// and nothing is queued for later.
	/// </summary>
	public bool Initialized { get; private set; }

	public ABTestManager()
	{
		// The SDK implementation is picked when the singleton is built, so it is in place before
		// initialize calls into Leanplum.
		set_leanplum_sdk();
	}

	public void initialize(string advertiser_id, Dictionary<string, object> attributes = null)
	{
		// A second call is ignored, even with a different advertiser id or different attributes.
		if (!Initialized)
		{
			// Initialize the helper to make sure everything is setup before Leanplum hits it
			ABVariables.initialize();

			// Setup the app and device info
			Leanplum.SetAppVersion(AppInfo.Instance.Version.ToString());
			Leanplum.SetDeviceId(advertiser_id);
			// Debug builds use the development key and release builds the production key.
			if (UnityEngine.Debug.isDebugBuild)
				Leanplum.SetAppIdForDevelopmentMode(AppIDs.LeanPlumID, AppIDs.LeanPlumDevelopmentKey);
			else
				Leanplum.SetAppIdForProductionMode(AppIDs.LeanPlumID, AppIDs.LeanPlumProductionKey);

			// Core user attributes that Leanplum doesn't track gets set
			attributes = setup_core_user_attributes(attributes);

			// Start receives the caller's dictionary after the core keys were written into it, so
			// caller values under platform, current_version or first_run_version are replaced.
			Leanplum.Start(attributes);

			Leanplum.VariablesChangedAndNoDownloadsPending += on_variables_changed_and_no_downloads_pending_listener;
			Leanplum.VariablesChanged += on_variables_changed_listener;
			Leanplum.Started += on_started_listener;

			Initialized = true;
		}
	}

	// -------------------------------------------------------
	private void set_leanplum_sdk()
	{
		// Can't initialize this twice, so leave if the value has been set
		if (LeanplumFactory.SDK != null)
			return;

		// The editor gets the native implementation and every other build the Android one,
		// whatever the target platform.
		if (Application.isEditor)
			LeanplumFactory.SDK = new LeanplumNative();
		else
			LeanplumFactory.SDK = new LeanplumAndroid();

		SocketUtilsFactory.Utils = new SocketUtils();
	}

	// -------------------------------------------------------
	private Dictionary<string, object> setup_core_user_attributes(Dictionary<string, object> attributes)
	{
		// A null argument gets a new dictionary; otherwise the caller's dictionary is changed in
		// place and returned.
		if (attributes == null)
			attributes = new Dictionary<string, object>();

		// Set the first run version
		if (!PlayerPrefs.HasKey(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY))
		{
			// Written only while the key is missing, so the version of the very first launch is
			// kept; it is stored as a float.
			PlayerPrefs.SetFloat(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY, AppInfo.Instance.Version);
			PlayerPrefs.Save();
		}
		// Read back from PlayerPrefs on every launch, so the saved first-run value is reported,
		// not the current version.
		attributes[FIRST_RUN_VERSION_ATTRIBUTE_KEY] = PlayerPrefs.GetFloat(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY);

		// Set the current version
		attributes[CURRENT_VERSION_ATTRIBUTE_KEY] = AppInfo.Instance.Version;

		// Set the platform
		attributes[PLATFORM_ATTRIBUTE_KEY] = get_platform_attribute();

		return attributes;
	}

	// -------------------------------------------------------
	public void set_user_attributes(Dictionary<string, object> attributes)
	{
		if (Initialized)
			Leanplum.SetUserAttributes(attributes);
	}

	// -------------------------------------------------------
	public void set_user_id(string user_id)
	{
		// Unlike most wrappers this skips the Initialized check; it sets the id and then asks the
		// service for a content update.
		Leanplum.SetUserId(user_id);
		Leanplum.ForceContentUpdate();
	}

	// -------------------------------------------------------
	public void set_network_timeout(int start_timeout_seconds, int download_timeout_seconds)
	{
		Leanplum.SetNetworkTimeout(start_timeout_seconds, download_timeout_seconds);
	}

	// -------------------------------------------------------
	private string get_platform_attribute()
	{
		// Editor runs report Standalone whatever the target; Android splits into Amazon or
		// GooglePlay; any other platform reports its enum name.
		if (Application.isEditor)
			return "Standalone";

		if (Platforms.platform == Platform.Android)
		{
			if (Platforms.IsAmazon)
				return "Amazon";
			else
				return "GooglePlay";
		}

		return Platforms.platform.ToString();
	}

	/// <summary>
	/// The disabled list is read from the settled values before OnDownloadsFinished handlers run,
	/// so those handlers already see the updated is_event_enabled results.
	/// </summary>
	private void on_variables_changed_and_no_downloads_pending_listener()
	{
		// Check for disabled events
		check_for_disabled_events();

		if (s_on_downloads_finished != null)
		{
			s_on_downloads_finished();
		}
	}

	private void check_for_disabled_events()
	{
		// For example "a,,b" adds a and b because empty entries are skipped; entries are not
		// trimmed, so " b" keeps its leading space and will not match "b".
		string disabled_event_names_str = ABVariables.LEANPLUM_DISABLED_EVENTS.Value;
		m_disabled_event_names.Clear();
		if (!string.IsNullOrEmpty(disabled_event_names_str))
		{
			foreach (string event_name in disabled_event_names_str.Split(','))
			{
				if (!string.IsNullOrEmpty(event_name))
				{
					// The set is refilled from each settled value, so a name dropped from a later
					// remote value is enabled again; the set absorbs duplicates.
					m_disabled_event_names.Add(event_name);
				}
			}
		}
	}

	// -------------------------------------------------------
	private void on_variables_changed_listener()
    {
        // Wait until Metrics is initialized to track the ab test; the listener is added once,
        // however often the variables change before that
        Metrics.OnInitializedEvent -= metrics_on_initialized_listener;
        Metrics.OnInitializedEvent += metrics_on_initialized_listener;
	}

	// -------------------------------------------------------
	private void metrics_on_initialized_listener()
    {
		// Metrics optizo can only handle a certain number of params per message so we will break this up into chunks of under 1400 characters each
		List<string> variable_pairs_list = get_all_variables_as_json(1400);
		// Each chunk is one JSON object string and is sent as its own event named Variables and
		// ABTest, with the chunk as its single parameter.
		foreach (string variables_string in variable_pairs_list)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> { { "Variables", variables_string } };
			Metrics.track_event(new MetricEventData("Variables", "ABTest", parameters));
		}
    }

	// -------------------------------------------------------
	public bool is_event_enabled(string event_name)
	{
		// Any name not in the set counts as enabled, so before the first download settles every
		// event is enabled.
		if (m_disabled_event_names != null)
		{
			return !m_disabled_event_names.Contains(event_name);
		}
		return true;
	}

	// -------------------------------------------------------
	private void on_started_listener(bool success)
	{
	}

	// -------------------------------------------------------
	public void advance_to_state(string state_name)
	{
		// All four overloads forward to AdvanceTo only after initialize; calls made earlier are
		// dropped.
		if (Initialized)
			Leanplum.AdvanceTo(state_name);
	}

	// -------------------------------------------------------
	public void advance_to_state(string state_name, Dictionary<string, object> parameters)
	{
		if (Initialized)
			Leanplum.AdvanceTo(state_name, parameters);
	}

	// -------------------------------------------------------
	public void advance_to_state(string state_name, string info)
	{
		if (Initialized)
			Leanplum.AdvanceTo(state_name, info);
	}

	// -------------------------------------------------------
	public void advance_to_state(string state_name, string info, Dictionary<string, object> parameters)
	{
		if (Initialized)
			Leanplum.AdvanceTo(state_name, info, parameters);
	}

	// -------------------------------------------------------
	public void begin_pause_state()
	{
		if (Initialized)
			Leanplum.PauseState();
	}

	// -------------------------------------------------------
	public void end_pause_state()
	{
		if (Initialized)
			Leanplum.ResumeState();
	}

	// -------------------------------------------------------
	public static List<ABVariableData> get_all_ab_variable_data()
	{
		// Scans the static fields of ABVariables. Each field must hold a wrapper with Name and
		// Value properties and a non-public m_internal_variable that has its own Value; a field
		// missing any of these, or yielding null at any step, is skipped.
		List<ABVariableData> all_variable_data = new List<ABVariableData>();

		try
		{
			// Iterate over the entire ABVariables class to grab all its variables
			FieldInfo[] fi_list = typeof(ABVariables).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			foreach (FieldInfo fi in fi_list)
			{
				// Generic wrappers such as ABVariableInt match through their ABVariable<> base;
				// the four array wrappers derive only from ABVariableBase, so they are matched by
				// exact type.
				if (is_assignable_to_generic_type(fi.FieldType, typeof(ABVariable<>)) ||
					fi.FieldType == typeof(ABVariableArrayInt) ||
					fi.FieldType == typeof(ABVariableArrayFloat) ||
					fi.FieldType == typeof(ABVariableArrayBool) ||
					fi.FieldType == typeof(ABVariableArrayString))
				{
					// Get the match's value
					var ab_variable = fi.GetValue(null);

					if (ab_variable == null) continue;

					// Get the Name property
					PropertyInfo property_info = ab_variable.GetType().GetProperty("Name");
					if (property_info == null) continue;

					// Get the Value property
					PropertyInfo value_property_info = ab_variable.GetType().GetProperty("Value");
					if (value_property_info == null) continue;

					// Get the value of the "Name" property from the ab_variable
					MethodInfo property_getter = property_info.GetGetMethod();
					object ab_name = null;
					if (property_getter != null)
						ab_name = property_getter.Invoke(ab_variable, null);

					if (ab_name == null) continue;

					// Get the value of the "Value" property from the ab_variable
					property_getter = value_property_info.GetGetMethod();
					object ab_value = null;
					if (property_getter != null)
						ab_value = property_getter.Invoke(ab_variable, null);

					if (ab_value == null) continue;

					// Get the value of the private "m_internal_variable" field
					FieldInfo internal_variable_info = get_private_field_in_hierarchy(ab_variable.GetType(), "m_internal_variable", BindingFlags.Instance);
					if (internal_variable_info == null) continue;

					// Find the "Value" property of the internal variable's value
					PropertyInfo internal_value_property_info = internal_variable_info.FieldType.GetProperty("Value");
					if (internal_value_property_info == null) continue;

					// Get the internal_variable value
					object internal_variable_value = internal_variable_info.GetValue(ab_variable);

					if (internal_variable_value == null) continue;

					// Get the "Value" property from the internal variable
					property_getter = internal_value_property_info.GetGetMethod();
					object internal_value = null;
					if (property_getter != null)
						internal_value = property_getter.Invoke(internal_variable_value, null);

					// For array wrappers the internal value is the raw comma-joined string, while
					// ab_value is the parsed array; a range-checked wrapper may give its default
					// as ab_value while the internal value holds the rejected remote number.
					if (internal_value == null) continue;

					// Maintain the ab test manager's variable data list
					ABVariableData ab_variable_data = new ABVariableData(ab_name.ToString(), fi.Name, internal_value, ab_value);
					all_variable_data.Add(ab_variable_data);
				}
			}
		}
		catch (Exception)
		{

		}

		// Any reflection exception ends the scan silently, and the list then holds only the fields
		// collected before it.
		return all_variable_data;
	}

	// -------------------------------------------------------
	public static void debug_log_variable_values()
	{
		StringBuilder sb = new StringBuilder();
		var all_variable_data = get_all_ab_variable_data();
		foreach (ABVariableData variable_data in all_variable_data)
		{
			sb.Append(variable_data.LocalName + " = " + variable_data.LeanplumName + ": " + Metrics.object_to_formatted_json_string(variable_data.LocalValue, string.Empty) + "\n");
		}
	}

	// -------------------------------------------------------
	public static List<string> get_all_variables_as_json(int character_limit)
	{
		var all_variable_data = get_all_ab_variable_data();

		List<string> formatted_json_pairs_list = new List<string>();

		// Metrics optizo can only handle a certain number of params per message so we will break this up into chunks of under the character limit each
		StringBuilder json_builder = new StringBuilder();
		foreach (ABVariableData variable_data in all_variable_data)
		{
			string encoded_name = JSONUtility.encode_json(variable_data.LeanplumName);
			string encoded_value = JSONUtility.encode_json(variable_data.LeanplumValue);
			string new_json = string.Format("{0}:{1}", encoded_name, encoded_value);
			int new_json_length = new_json.Length + 3;	// Add in 3 characters, one for the comma we will need to add to the message, and two more for the brackets at the end and beginning

			// If the length is too long and thus couldn't be split up, just bail on it
			if (new_json_length > character_limit)
			{
				// Such a pair is dropped whole rather than truncated, so it is missing from every
				// chunk.
				continue;
			}

			// If the character_limit wasn't exceeded, add to the json_builder
			if (json_builder.Length + new_json_length <= character_limit)
			{
				// Worked example with limit 30 and pairs of 10 characters, each counted as 13: the
				// builder grows 0, 11, 22; the third pair needs 22+13=35 > 30, so it starts a new
				// chunk.
				json_builder.Append(new_json);
				json_builder.Append(",");
			}
			// If exceeded, add the current contents into the formatted pairs list, and start a new json_builder to build up from
			else
			{
				// Remove the last comma since this list of variables has ended
				if (json_builder.Length > 0)
				{
					json_builder.Length--;
				}

				// Continuing the example, the closed chunk is "{" plus 21 characters plus "}", 23
				// in all; reserving three characters per pair keeps every chunk at least one
				// character under the limit.
				formatted_json_pairs_list.Add("{" + json_builder.ToString() + "}");

				// Clear the json_builder
				json_builder.Length = 0;

				// Add the current json string to our brand new one we're starting
				json_builder.Append(new_json);
				json_builder.Append(",");
			}
		}

		// Add the last one if need be, and remove the comma
		if (json_builder.Length > 0)
		{
			// Drops the trailing comma; with no qualifying variables the list stays empty and no
			// event is sent.
			json_builder.Length--;
			formatted_json_pairs_list.Add("{" + json_builder.ToString() + "}");
		}

		return formatted_json_pairs_list;
	}

	// -------------------------------------------------------
	public static bool is_assignable_to_generic_type(System.Type given_type, System.Type generic_type)
	{
		// Checks the interfaces, then the type itself, then recurses up the base chain. For
		// ABVariableInt, the base ABVariable<int> has generic definition ABVariable<> and matches;
		// past object the base is null and the result is false.
		var interface_types = given_type.GetInterfaces();
		foreach (var it in interface_types)
		{
			if (it.IsGenericType && it.GetGenericTypeDefinition() == generic_type)
				return true;
		}

		if (given_type.IsGenericType && given_type.GetGenericTypeDefinition() == generic_type)
			return true;

		Type base_type = given_type.BaseType;
		if (base_type == null) return false;

		return is_assignable_to_generic_type(base_type, generic_type);
	}

	// -------------------------------------------------------
	public static FieldInfo get_private_field_in_hierarchy(Type type, String field_name, BindingFlags flags = BindingFlags.Instance)
	{
		FieldInfo found_field = null;

		while (type != null)
		{
			// GetField on a derived type does not return private fields declared in a base class,
			// so each level is queried in turn; the match closest to the given type wins, and null
			// comes back if no level declares the field.
			found_field = type.GetField(field_name, flags | BindingFlags.NonPublic);
			if (found_field != null)
				break;

			type = type.BaseType;
		}

		return found_field;
	}
}
