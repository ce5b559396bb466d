using UnityEngine;

public enum Platform
{
	Standalone,
	Android,
	iOS
}

public static class Platforms
{
	private const string AMAZON_SETTING_KEY = "Amazon";

	public static Platform platform
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return Platform.Android;
				case RuntimePlatform.IPhonePlayer:
					return Platform.iOS;
				default:
					return Platform.Standalone;
			}
		}
	}

	// An Android build for the Amazon store, as the settings say.
	public static bool IsAmazon
	{
		get { return platform == Platform.Android && true.Equals(GameSettings.Values[AMAZON_SETTING_KEY]); }
	}
}
