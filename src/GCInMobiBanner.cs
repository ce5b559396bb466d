/*
 * Static facade that forwards each call, with its arguments unchanged, to GCInMobiBannerAndroid.
 * Unlike the other banner facades it adds enable_sdk_logging and enable_test_mode, which reach the
 * same cached plugin object, and it has no use_smart_banners.
 */
using System.Collections;
using UnityEngine;

public class GCInMobiBanner 
{
	public static void set_callback_handler(string target)
	{
		GCInMobiBannerAndroid.set_callback_handler(target);
	}
	
	/// <summary>
	/// Goes to a Java method named enable_sdk_logging_banner rather than one with this name.
	/// </summary>
	public static void enable_sdk_logging()
	{
		GCInMobiBannerAndroid.enable_sdk_logging();
	}
	
	public static void enable_test_mode()
	{
		GCInMobiBannerAndroid.enable_test_mode();
	}

	public static void init(string appId)
	{
		GCInMobiBannerAndroid.init(appId);
	}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCInMobiBannerAndroid.create_banner(refresh_frequency, position);
	}

	public static void show_banner()
	{
		GCInMobiBannerAndroid.show_banner();
	}

	public static void hide_banner()
	{
		GCInMobiBannerAndroid.hide_banner();
	}

	public static void refresh_banner()
	{
		GCInMobiBannerAndroid.refresh_banner();
	}

	public static void destroy_banner()
	{
		GCInMobiBannerAndroid.destroy_banner();
	}

	public static void create_platform_banner(Hashtable value_table)
	{
		GCInMobiBannerAndroid.create_platform_banner(value_table);
	}
}
