/*
 * Asks an Android Java helper class whether Google Play services are available and whether the
 * user declined to install them. The class handle is created once and shared by all instances.
 */
using UnityEngine;


public class GooglePlayServices
{
#region Constants
	private const string CLASS_NAME = "com.dalratec.GooglePlayServicesActivityListener";
	private const string IS_AVAILABLE_METHOD_NAME = "is_google_play_available";
	private const string HAS_DECLINED_INSTALL_METHOD_NAME = "has_user_declined_install";
#endregion

	private static AndroidJavaClass s_plugin_class = null;

	public bool IsInstalled
	{
		// Each read makes a new static Java call, and the result is not cached.
		get { return ClassInstance.CallStatic<bool>(IS_AVAILABLE_METHOD_NAME); }
	}

	public bool HasUserDeclinedInstall
	{
		get { return ClassInstance.CallStatic<bool>(HAS_DECLINED_INSTALL_METHOD_NAME); }
	}

	private static AndroidJavaClass ClassInstance
	{
		get
		{
			if(s_plugin_class == null)
			{
				s_plugin_class = new AndroidJavaClass(CLASS_NAME);
			}
			return s_plugin_class;
		}
	}
}
