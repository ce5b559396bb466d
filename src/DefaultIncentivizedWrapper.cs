using System.Collections;
using UnityEngine;

// Default Incentivized Wrapper
// Allows the application to run properly with no code from the ad solution incorprated into the application.
// The final application project will replace this wrapper with a tailored version that connects to the ad solution.
public class DefaultIncentivizedWrapper
{	
	// Here so that devs don't need to create a new class for the other platforms if they don't need them
	public static void set_callback_handler(string target) {}

	public static void enable_sdk_logging() {}
	public static void enable_test_mode() {}

	public static void init(string appId) {}
	public static void init(string secret, string token) {}
	public static void add_auto_cache_placement(string placement) {}

	public static void request_incentivized(bool cache) 
	{
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}

	public static void request_incentivized(string location, bool cache) 
	{
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}

	public static bool has_cached_incentivized() { return false; }
	public static bool has_cached_incentivized(string location) { return false; }
	
	public static void show_cached_incentivized() {}
	public static void back_button_pressed() {}

	public static void stop() {}
	public static void destroy() {}
	public static void unpaused() {}

	public static void create_platform_incentivized(Hashtable value_table) {}
	private static IEnumerator fake_load_fail()
	{
		yield return new WaitForSeconds(0.1f);
		GameObject ad_system = GameObject.Find("AdSystem");
		if(ad_system != null)
		{
			ad_system.SendMessage("failedToLoadIncentivized", string.Empty);
		}
	}
}
