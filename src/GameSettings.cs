using System.Collections;
using UnityEngine;

// The settings data file in Resources: app ids, version, servers and keys.
public static class GameSettings
{
	private const string SETTINGS_ASSET_NAME = "Settings";

	private static Hashtable s_values = null;

	public static Hashtable Values
	{
		get
		{
			if (s_values == null)
			{
				TextAsset settings = Resources.Load(SETTINGS_ASSET_NAME, typeof(TextAsset)) as TextAsset;
				s_values = (settings != null ? JSONUtility.decode_json(settings.text) as Hashtable : null) ?? new Hashtable();
			}
			return s_values;
		}
	}

	public static string get_string(string key)
	{
		return Values[key] as string;
	}
}
