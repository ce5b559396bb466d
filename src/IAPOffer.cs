using System;
using UnityEngine;

// An offer of the catalog: what it costs and what it grants.
public class IAPOffer
{
	private const string ENTITLEMENT_SAVE_KEY = "IAPOffer::Entitlement::";

	private string[] m_entitlements;

	// Tells the game that an offer was granted.
	public static event Action<IAPOffer> OnOfferUnlockedEvent = null;

	public string OfferID { get; private set; }
	public string Name { get; private set; }
	public string USDPrice { get; private set; }
	public string Price { get; set; }
	public double PriceInLocalCurrency { get; set; }
	public string CurrencyCode { get; set; }
	public bool OfferEnabled { get; set; }

	public IAPOffer(string name, string offer_id, string usd_price, string[] entitlements)
	{
		Name = name;
		OfferID = offer_id;
		USDPrice = usd_price;
		Price = usd_price;
		PriceInLocalCurrency = double.Parse(usd_price, System.Globalization.CultureInfo.InvariantCulture);
		CurrencyCode = "USD";
		OfferEnabled = true;
		m_entitlements = entitlements;
	}

	public bool has_entitlements()
	{
		return m_entitlements.Length > 0;
	}

	public void unlock_entitlements()
	{
		foreach (string entitlement in m_entitlements)
		{
			PlayerPrefs.SetInt(ENTITLEMENT_SAVE_KEY + entitlement, 1);
		}
		PlayerPrefs.Save();
	}

	public void unlock()
	{
		unlock_entitlements();

		if (OnOfferUnlockedEvent != null)
		{
			OnOfferUnlockedEvent(this);
		}
	}
}
