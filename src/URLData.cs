using UnityEngine;
using System.Collections.Generic;

using Tooltip = UnityEngine.TooltipAttribute;

#if UNITY_EDITOR
 
using UnityEditor;

#endif

public class URLData : ScriptableObject 
{
    #region Asset Data

	[System.Serializable]
	internal class AppData
	{
        [SerializeField]
        private AppType m_app_type;

		[SerializeField]
		private string m_url = string.Empty;

		[SerializeField]
		private string m_package = string.Empty;

        public AppType AppType { get { return m_app_type; } }
		public string URL { get { return m_url; } }
		public string Package { get { return m_package; } }
	}

	[System.Serializable]
	internal class PlatformAppData
	{
		[SerializeField]
		private AppData[] m_app_data;
		
		[SerializeField]
		private string m_platform_id = string.Empty;

		public string Platform { get { return m_platform_id; } }
		public AppData[] AppData { get { return m_app_data; } }
	}

    #endregion

    private static URLData s_instance = null;
    [SerializeField]
	private string m_spreadsheet_name = "Uninitialized";

    [SerializeField]
	private List<PlatformAppData> m_app_data = new List<PlatformAppData>();

    [HideInInspector]
	[SerializeField]
	private string m_platform_name = string.Empty;
	public string PlatformName
	{
		get { return m_platform_name; }
	}

	public static readonly string ASSET_FILE_PATH = "Assets/Resources/URLData.asset";
	public static readonly string ASSET_FILE_NAME = "URLData";
    /// <summary>
    ///  Returns instance of URLData asset if initialized
    /// </summary>
    public static URLData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = load_asset();
            }

            return s_instance;
        }
    }

	private static URLData load_asset()
	{
		if(s_instance == null)
		{
			s_instance = Resources.Load(ASSET_FILE_NAME) as URLData;

			// Asset doesn't exist? Let the external applications create an asset, then.
			if(s_instance == null)
			{
				return null;
			}
		}

		return s_instance;
	}

	public string get_url_by_app_type(AppType id)
	{
		PlatformAppData platform_data = m_app_data.Find
            (	x => 
                    x.Platform.Equals (PlatformName, System.StringComparison.OrdinalIgnoreCase
					)
			);

		if(platform_data == null)
		{
			return null;
		}
		
		foreach(AppData data in platform_data.AppData)
		{
			if(data.AppType == id)
			{
				return data.URL;
			}
		}
		
		return string.Empty;
	}

	public string get_package_by_app_type(AppType id)
	{
		PlatformAppData platform_data = m_app_data.Find(x => x.Platform.Equals(PlatformName, System.StringComparison.OrdinalIgnoreCase));

		if(platform_data == null)
		{
			return null;
		}
		
		foreach(AppData data in platform_data.AppData)
		{
			if(data.AppType == id)
			{
				return data.Package;
			}
		}
		
		return string.Empty;
	}

	public static string DogRacerURL { get { return Instance.get_url_by_app_type(AppType.DogRacer); } }
	public static string HorseFrenzyURL { get { return Instance.get_url_by_app_type(AppType.HorseFrenzy); } }
	public static string CoinDozerMarketplaceURL { get { return Instance.get_url_by_app_type(AppType.CoinDozer); } }
	public static string CoinDozerProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerPro); } }
	public static string CoinDozerHalloweenURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerHalloween);}}
	public static string CoinDozerHalloweenProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerHalloweenPro);}}
	public static string CoinDozerSeasonsURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerSeasons); } }
	public static string CoinDozerSeasonsProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerSeasonsPro); } }
	public static string CoinDozerWorldTourURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerWorldTour); } }
	public static string CoinDozerWorldTourProURL { get { return Instance.get_url_by_app_type(AppType.CoinDozerWorldTourPro); } }

	public static string CookieDozerURL { get { return Instance.get_url_by_app_type(AppType.CookieDozer); } }
	public static string CookieDozerProURL { get { return Instance.get_url_by_app_type(AppType.CookieDozerPro); } }
	public static string CookieDozerThanksgiving { get { return Instance.get_url_by_app_type(AppType.CookieDozerThanksgiving); } }
	public static string FrogTossURL { get { return Instance.get_url_by_app_type(AppType.FrogToss); } }
	public static string PaplinkoURL { get { return Instance.get_url_by_app_type(AppType.Paplinko); } }
	public static string PrizeClawURL { get { return Instance.get_url_by_app_type(AppType.PrizeClaw); } }
	public static string PrizeClawTwoURL { get { return Instance.get_url_by_app_type(AppType.PrizeClawTwo); } }
	public static string PrizeClawSeasonsURL { get { return Instance.get_url_by_app_type(AppType.PrizeClawSeasons); } }
	public static string SongzURL { get { return Instance.get_url_by_app_type(AppType.Songz); } }
	public static string MoviezURL { get { return Instance.get_url_by_app_type(AppType.Moviez); } }
	public static string SlotzURL { get { return Instance.get_url_by_app_type(AppType.Slotz); } }
	public static string TermsOfServiceURL { get { return Instance.get_url_by_app_type(AppType.TermsOfService); } }
	public static string PrivacyPolicyURL { get { return Instance.get_url_by_app_type(AppType.PrivacyPolicy); } }
}
