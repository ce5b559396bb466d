using System.Collections;

// The AppLovin bridge: with no ad SDK in the build it is the default wrapper.
public class GCAppLovin : DefaultIncentivizedWrapper
{
	public static void init()
	{
	}

	public static void enable_logging()
	{
		enable_sdk_logging();
	}

	public static void show_incentivized(Hashtable value_table)
	{
		request_incentivized(value_table["PLACEMENT_ID"] as string, false);
	}
}
