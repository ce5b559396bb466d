using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Holds the offers of the catalog in Resources and the store's billing, which it starts on Android.
public class IAPManager : MonoBehaviour
{
	private const string MANAGER_OBJECT_NAME = "IAPManager";
	private const string CATALOG_ASSET_NAME = "IAPCatalog";
	private const string MADE_PURCHASE_EVER_SAVE_KEY = "IAPManager::MadePurchaseEver";

	private static IAPManager s_instance = null;

	private List<IAPOffer> m_offers = new List<IAPOffer>();

	public static IAPManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				new GameObject(MANAGER_OBJECT_NAME).AddComponent<IAPManager>();
			}
			return s_instance;
		}
	}

	public IIAPPlatform Platform { get; private set; }

	public bool MadePurchaseEver
	{
		get { return PlayerPrefs.GetInt(MADE_PURCHASE_EVER_SAVE_KEY, 0) == 1; }
	}

	private void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		TextAsset catalog = Resources.Load(CATALOG_ASSET_NAME, typeof(TextAsset)) as TextAsset;
		foreach (Hashtable offer in (JSONUtility.decode_json(catalog.text) as Hashtable)["Offers"] as ArrayList)
		{
			string[] entitlements = (offer["Entitlements"] as ArrayList).Cast<string>().ToArray();
			m_offers.Add(new IAPOffer(offer["Name"] as string, offer["OfferID"] as string, offer["USDPrice"] as string, entitlements));
		}

		if (Platforms.platform == global::Platform.Android)
		{
			Platform = new IAPPlatformGoogle();
			Platform.init();
		}
	}

	public string[] get_all_offer_ids()
	{
		return m_offers.Select(x => x.OfferID).ToArray();
	}

	public IAPOffer get_offer_by_offer_id(string offer_id)
	{
		return m_offers.Find(x => x.OfferID == offer_id);
	}

	public IAPOffer get_offer_by_name(string name)
	{
		return m_offers.Find(x => x.Name == name);
	}

	// Buys the named offer through the store's billing; null where there is none on this platform or no offer has that name.
	public ITransactionInfo purchase_offer(string name, Dictionary<string, string> extra_metrics = null)
	{
		IAPOffer offer = get_offer_by_name(name);
		if (Platform == null || offer == null)
			return null;

		return Platform.make_purchase(offer, extra_metrics);
	}

	private void set_made_purchase_ever_true_receiver()
	{
		PlayerPrefs.SetInt(MADE_PURCHASE_EVER_SAVE_KEY, 1);
		PlayerPrefs.Save();
	}
}
