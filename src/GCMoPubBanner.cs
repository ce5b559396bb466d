/*
 * Static facade whose every method forwards its arguments unchanged to the GCMoPubBannerAndroid
 * method of the same name. Unlike the other banner facades it offers no create_platform_banner, so
 * platform values cannot be passed through it.
 */
using UnityEngine;

public class GCMoPubBanner
{
	public static void set_callback_handler(string target)
	{
		GCMoPubBannerAndroid.set_callback_handler(target);
	}

	public static void init(string appId)
	{
		GCMoPubBannerAndroid.init(appId);
	}

	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
		GCMoPubBannerAndroid.create_banner(refresh_frequency, position);
	}

	public static void show_banner()
	{
		GCMoPubBannerAndroid.show_banner();
	}

	public static void hide_banner()
	{
		GCMoPubBannerAndroid.hide_banner();
	}

	public static void refresh_banner()
	{
		GCMoPubBannerAndroid.refresh_banner();
	}

	public static void destroy_banner()
	{
		GCMoPubBannerAndroid.destroy_banner();
	}
}
