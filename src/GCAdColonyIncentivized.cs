using System.Collections;

// The AdColony bridge: with no ad SDK in the build it is the default wrapper.
public class GCAdColonyIncentivized : DefaultIncentivizedWrapper
{
	public static void enable_logging()
	{
		enable_sdk_logging();
	}

	public static void show_incentivized(Hashtable value_table)
	{
		request_incentivized(value_table["PLACEMENT_ID"] as string, false);
	}
}
