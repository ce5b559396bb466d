using System;
using System.Collections;

public enum ValidAppIDs
{
	AdColonyAppID,
	AdColonyV4VZoneID,
	AdMobID,
	AdMobInterstitialId,
	AndroidPublicKey,
	ChartboostID,
	ChartboostSignature,
	InMobiBannerID,
	InMobiInterstitialID,
	InternalCrossPromotionID,
	LeanPlumID,
	LeanPlumDevelopmentKey,
	LeanPlumProductionKey,
	MoPubBannerID,
	MoPubIncentivizedID,
	MoPubInterstitialID,
	PackageBundleID,
	PlayhavenID,
	PlayhavenSecret,
	TapjoyID,
	TapjoySecretKey
}

// The app's ids for each service, from the "AppIDs" table of the settings file.
public static class AppIDs
{
	private const string APP_IDS_SETTING_KEY = "AppIDs";

	public static string AdColonyAppID { get { return get_string_id(ValidAppIDs.AdColonyAppID); } }
	public static string AdColonyV4VZoneID { get { return get_string_id(ValidAppIDs.AdColonyV4VZoneID); } }
	public static string AdMobID { get { return get_string_id(ValidAppIDs.AdMobID); } }
	public static string AdMobInterstitialId { get { return get_string_id(ValidAppIDs.AdMobInterstitialId); } }
	public static string ChartboostID { get { return get_string_id(ValidAppIDs.ChartboostID); } }
	public static string ChartboostSignature { get { return get_string_id(ValidAppIDs.ChartboostSignature); } }
	public static string InMobiBannerID { get { return get_string_id(ValidAppIDs.InMobiBannerID); } }
	public static string InMobiInterstitialID { get { return get_string_id(ValidAppIDs.InMobiInterstitialID); } }
	public static string InternalCrossPromotionID { get { return get_string_id(ValidAppIDs.InternalCrossPromotionID); } }
	public static string LeanPlumID { get { return get_string_id(ValidAppIDs.LeanPlumID); } }
	public static string LeanPlumDevelopmentKey { get { return get_string_id(ValidAppIDs.LeanPlumDevelopmentKey); } }
	public static string LeanPlumProductionKey { get { return get_string_id(ValidAppIDs.LeanPlumProductionKey); } }
	public static string MoPubBannerID { get { return get_string_id(ValidAppIDs.MoPubBannerID); } }
	public static string MoPubIncentivizedID { get { return get_string_id(ValidAppIDs.MoPubIncentivizedID); } }
	public static string MoPubInterstitialID { get { return get_string_id(ValidAppIDs.MoPubInterstitialID); } }
	public static string PackageBundleID { get { return get_string_id(ValidAppIDs.PackageBundleID); } }
	public static string PlayhavenID { get { return get_string_id(ValidAppIDs.PlayhavenID); } }
	public static string PlayhavenSecret { get { return get_string_id(ValidAppIDs.PlayhavenSecret); } }
	public static string TapjoyID { get { return get_string_id(ValidAppIDs.TapjoyID); } }
	public static string TapjoySecretKey { get { return get_string_id(ValidAppIDs.TapjoySecretKey); } }

	private static Hashtable Ids
	{
		get { return (GameSettings.Values[APP_IDS_SETTING_KEY] as Hashtable) ?? new Hashtable(); }
	}

	public static string get_app_id_name_by_enum(ValidAppIDs id)
	{
		return id.ToString();
	}

	public static bool has_string_id(ValidAppIDs id)
	{
		return has_string_id(get_app_id_name_by_enum(id));
	}

	public static bool has_string_id(string id_name)
	{
		return !string.IsNullOrEmpty(get_string_id(id_name));
	}

	public static string get_string_id(ValidAppIDs id)
	{
		return get_string_id(get_app_id_name_by_enum(id));
	}

	public static string get_string_id(string id_name)
	{
		return Ids[id_name] as string;
	}
}
