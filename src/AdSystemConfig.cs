using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

// The ad settings asset in Resources: the SDK adapters and the banner refresh frequency.
public class AdSystemConfig : ScriptableObject
{
	private const string ASSET_NAME = "AdSystemConfig";

	[SerializeField]
	private List<AdWrapperBase> m_ad_sdks = new List<AdWrapperBase>();

	[SerializeField]
	private int m_banner_cycle_refresh_frequency = 30;

	private static AdSystemConfig s_instance = null;

	private static AdSystemConfig Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Resources.Load(ASSET_NAME) as AdSystemConfig;
			}
			return s_instance;
		}
	}

	public static ReadOnlyCollection<AdWrapperBase> AdSDKs
	{
		get { return Instance.m_ad_sdks.AsReadOnly(); }
	}

	public static int BannerCycleRefreshFrequency
	{
		get { return Instance.m_banner_cycle_refresh_frequency; }
	}
}
