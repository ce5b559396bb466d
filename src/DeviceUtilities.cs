using System;
using UnityEngine;

public static class DeviceUtilities
{
	private const string VENDOR_ID_SAVE_KEY = "DeviceUtilities::VendorID";

	private static string s_advertiser_id = null;
	private static event Action<string> on_advertiser_id_obtained_event = null;

	// A listener added once the advertiser id is known hears it at once.
	public static event Action<string> OnAdvertiserIDObtained
	{
		add
		{
			on_advertiser_id_obtained_event += value;
			if (s_advertiser_id != null)
			{
				value(s_advertiser_id);
			}
		}
		remove { on_advertiser_id_obtained_event -= value; }
	}

	public static void set_advertiser_id(string advertiser_id)
	{
		s_advertiser_id = advertiser_id;
		if (on_advertiser_id_obtained_event != null)
		{
			on_advertiser_id_obtained_event(advertiser_id);
		}
	}

	// The engine's persistentDataPath is this device's internal storage, so no other path is given.
	public static string get_internal_storage_path()
	{
		return string.Empty;
	}

	// A lasting id of this device, made on the first launch.
	public static string get_vendor_id()
	{
		if (!PlayerPrefs.HasKey(VENDOR_ID_SAVE_KEY))
		{
			PlayerPrefs.SetString(VENDOR_ID_SAVE_KEY, Guid.NewGuid().ToString());
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString(VENDOR_ID_SAVE_KEY);
	}
}
