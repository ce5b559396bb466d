using System;
using System.Collections.Generic;
using System.Globalization;

// One tracked event: its name, the types it is filed under, its data and an optional value.
public class MetricEventData
{
	private object m_value;

	public string EventName { get; private set; }
	public string PrimaryType { get; private set; }
	public string SecondaryType { get; private set; }
	public string TertiaryType { get; private set; }
	public Dictionary<string, string> AdditionalData { get; private set; }

	public bool HasEventValue
	{
		get { return m_value != null; }
	}

	public string ValueToString
	{
		get { return Convert.ToString(m_value, CultureInfo.InvariantCulture); }
	}

	public MetricEventData(string event_name, string primary_type, Dictionary<string, string> data)
		: this(event_name, primary_type, null, data, null)
	{
	}

	public MetricEventData(string event_name, string primary_type, string secondary_type)
		: this(event_name, primary_type, secondary_type, null, null)
	{
	}

	public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> data)
		: this(event_name, primary_type, secondary_type, data, null)
	{
	}

	public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> data, object value)
	{
		EventName = event_name;
		PrimaryType = primary_type;
		SecondaryType = secondary_type;
		AdditionalData = data;
		m_value = value;
	}
}
