using System.Collections;
using UnityEngine;

// Default Banner Wrapper
// Allows the application to run properly with no code from the ad solution incorprated into the application.
// The final application project will replace this wrapper with a tailored version that connects to the ad solution.
public class DefaultBannerWrapper
{
	// Here so that devs don't need to create a new class for the other platforms if they don't need them
	public static void set_callback_handler(string target) {}

	public static void enable_sdk_logging() {}
	public static void enable_test_mode() {}

	public static void init() {}
	public static void init(string appId) {}
	public static void init(string publisherId, string appId) {}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position) {}
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position, string placementId) {}

	public static void show_banner() {}
	public static void hide_banner() {}

	public static void refresh_banner() {}

	public static void destroy_banner() {}

	public static void create_platform_banner(Hashtable value_table) {}
}
