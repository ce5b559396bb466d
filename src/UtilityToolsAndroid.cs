/*
 * Opens an app store page on Android through a Java plugin object fetched once in the static
 * constructor; on other platforms both methods return at once.
 */
using UnityEngine;

public class UtilityToolsAndroid
{
	static private AndroidJavaObject _plugin;
	
	static UtilityToolsAndroid()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		using( AndroidJavaClass pluginClass = new AndroidJavaClass( "com.dalratec.UtilityToolsPlugin" ) )
		{
			_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
		}
	}

	public static void openMarket(string packageName, bool isAmazon)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;

		// The flag crosses to Java as an int: 1 for true, 0 for false.
		_plugin.Call("OpenMarket", new object[]{ packageName, isAmazon ? 1 : 0 });
	}
}
