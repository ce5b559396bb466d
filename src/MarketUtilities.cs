using UnityEngine;

public static class MarketUtilities
{
	// Opens the app's store page: through the Android plugin on Android, else the URL.
	public static void launch_application(string package, string url)
	{
		if (Platforms.platform == Platform.Android)
		{
			UtilityToolsAndroid.openMarket(package, Platforms.IsAmazon);
		}
		else
		{
			Application.OpenURL(url);
		}
	}
}
