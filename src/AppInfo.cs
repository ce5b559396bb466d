using System;

public class AppInfo : Singleton<AppInfo>
{
	private const string VERSION_SETTING_KEY = "Version";

	public float Version
	{
		get { return Convert.ToSingle(GameSettings.Values[VERSION_SETTING_KEY]); }
	}
}
