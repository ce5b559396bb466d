using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One rule of a limiter set. allows() answers for the request at hand; on_request hears whether
// the set served it.
public abstract class AdLimiter
{
	public abstract void parse_parameters(Hashtable parameters);
	public abstract bool allows();

	public virtual void on_request(bool served)
	{
	}
}

// Lets "Count" requests go unserved before each one it serves.
public class AdLimiterSkip : AdLimiter
{
	private int m_count;
	private int m_unserved;

	public override void parse_parameters(Hashtable parameters)
	{
		m_count = Convert.ToInt32(parameters["Count"]);
	}

	public override bool allows()
	{
		return m_unserved >= m_count;
	}

	public override void on_request(bool served)
	{
		m_unserved = served ? 0 : m_unserved + 1;
	}
}

// Serves no two requests less than "Seconds" apart.
public class AdLimiterTimeout : AdLimiter
{
	private float m_seconds;
	private float? m_last_served;

	public override void parse_parameters(Hashtable parameters)
	{
		m_seconds = Convert.ToSingle(parameters["Seconds"]);
	}

	public override bool allows()
	{
		return !m_last_served.HasValue || Time.time - m_last_served.Value >= m_seconds;
	}

	public override void on_request(bool served)
	{
		if (served)
		{
			m_last_served = Time.time;
		}
	}
}

// Serves at most "Max" requests in any "Seconds" long period.
public class AdLimiterMaxPerPeriod : AdLimiter
{
	private int m_max;
	private float m_seconds;
	private List<float> m_served_times = new List<float>();

	public override void parse_parameters(Hashtable parameters)
	{
		m_max = Convert.ToInt32(parameters["Max"]);
		m_seconds = Convert.ToSingle(parameters["Seconds"]);
	}

	public override bool allows()
	{
		m_served_times.RemoveAll(x => Time.time - x >= m_seconds);
		return m_served_times.Count < m_max;
	}

	public override void on_request(bool served)
	{
		if (served)
		{
			m_served_times.Add(Time.time);
		}
	}
}

// Its set does not ask the service's global set.
public class AdLimiterIgnoreGlobal : AdLimiter
{
	public override void parse_parameters(Hashtable parameters)
	{
	}

	public override bool allows()
	{
		return true;
	}
}

// Serves only while the device is connected.
public class AdLimiterHasInternet : AdLimiter
{
	public override void parse_parameters(Hashtable parameters)
	{
	}

	public override bool allows()
	{
		return NetworkStateManager.isConnected;
	}
}
