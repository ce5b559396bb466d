using System.Collections.Generic;

// Serves a request when each of its limiters allows it and, unless it holds IgnoreGlobal, the
// service's global set serves it too.
public class AdLimiterSet
{
	private List<AdLimiter> m_limiters = new List<AdLimiter>();

	public void add_limiter(AdLimiter limiter)
	{
		m_limiters.Add(limiter);
	}

	public bool should_show(AdLimiterSet global_set)
	{
		bool serve = m_limiters.TrueForAll(x => x.allows());
		if (serve && global_set != null && !m_limiters.Exists(x => x is AdLimiterIgnoreGlobal))
		{
			serve = global_set.should_show(null);
		}

		foreach (AdLimiter limiter in m_limiters)
		{
			limiter.on_request(serve);
		}
		return serve;
	}
}
