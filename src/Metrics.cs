using System;
using System.Collections.Generic;

// The game's metrics: every tracked event goes to the metrics adapter.
public class Metrics
{
	private static Metrics s_instance = null;
	private static Action s_on_initialized = null;

	private MetricsAdapterBase m_adapter = new GCMetricsAdapter();

	// Values the game adds to every event.
	public Dictionary<string, string> GlobalEventData = new Dictionary<string, string>();

	public static Metrics Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new Metrics();
			}
			return s_instance;
		}
	}

	public bool Initialized { get; private set; }

	public string GlobalEventDataJsonString
	{
		get { return GlobalEventData.to_json(); }
	}

	// A handler added once Metrics is initialized runs at once.
	public static event Action OnInitializedEvent
	{
		add
		{
			if (Instance.Initialized)
			{
				value();
			}
			else
			{
				s_on_initialized += value;
			}
		}
		remove { s_on_initialized -= value; }
	}

	public static void init(string advertiser_id, bool new_player = false, bool test_mode = false)
	{
		if (Instance.Initialized)
			return;

		Instance.m_adapter.init(advertiser_id, new_player, test_mode);
		Instance.Initialized = true;

		Action on_initialized = s_on_initialized;
		s_on_initialized = null;
		if (on_initialized != null)
		{
			on_initialized();
		}
	}

	public static void set_user_id(string user_id)
	{
		Instance.m_adapter.set_user_id(user_id);
	}

	public static void track_event(MetricEventData event_data)
	{
		Instance.m_adapter.track_event(event_data);
	}

	public static string object_to_formatted_json_string(object value, string indent)
	{
		return JSONUtility.encode_json(value);
	}
}
