/*
 * Base component for a named sale that, when activated, switches some IAPOffer objects off and
 * others on, and when deactivated reverses both changes. Subclasses decide when to activate
 * through should_activate and add their own work in activate_internal and deactivate_internal.
 * Offer names in the two serialized lists are resolved through IAPManager on every call, and no
 * offer changes unless both lists resolve without conflict.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class IAPSale : MonoBehaviour, IIAPSale
{
	[SerializeField] private string m_sale_name;
	[SerializeField] private List<string> m_sales_to_disable = new List<string>();
	[SerializeField] private List<string> m_sales_to_enable = new List<string>();

	public string SaleName
	{
		get { return this.m_sale_name; }
	}

	public abstract bool should_activate();

	public void activate()
	{
		List<IAPOffer> offers_to_disable = null;
		List<IAPOffer> offers_to_enable = null;

		if(!this.names_to_offers(out offers_to_disable, out offers_to_enable))
		{
			return;
		}

		foreach(IAPOffer offer in offers_to_disable)
		{
			offer.OfferEnabled = false;
		}

		foreach(IAPOffer offer in offers_to_enable)
		{
			offer.OfferEnabled = true;
		}

		this.activate_internal();
	}

	public void deactivate()
	{
		List<IAPOffer> offers_to_disable = null;
		List<IAPOffer> offers_to_enable = null;

		if(!this.names_to_offers(out offers_to_disable, out offers_to_enable))
		{
			return;
		}

		foreach(IAPOffer offer in offers_to_disable)
		{
			offer.OfferEnabled = true;
		}

		foreach(IAPOffer offer in offers_to_enable)
		{
			offer.OfferEnabled = false;
		}

		this.deactivate_internal();
	}

	protected abstract void activate_internal();
	protected abstract void deactivate_internal();

	private bool names_to_offers(out List<IAPOffer> offers_to_disable, out List<IAPOffer> offers_to_enable)
	{
		offers_to_enable = null;
		offers_to_disable = null;

		// Any name that IAPManager cannot resolve aborts with both out lists null, so activate and
		// deactivate change no offer and skip their internal hook.
		List<IAPOffer> dis = (from x in this.m_sales_to_disable select IAPManager.Instance.get_offer_by_name(x)).ToList();
		if(dis.Contains(null))
		{
			return false;
		}

		List<IAPOffer> en = (from x in this.m_sales_to_enable select IAPManager.Instance.get_offer_by_name(x)).ToList();
		if(en.Contains(null))
		{
			return false;
		}

		// An offer listed in both lists would be switched off and then back on by activate, so any
		// overlap also aborts.
		IEnumerable<IAPOffer> result = dis.Intersect(en);
		if(result.Count() > 0)
		{
			foreach(IAPOffer offer in result)
			{
			}

			return false;
		}

		offers_to_disable = dis;
		offers_to_enable = en;
		return true;
	}
}

[AttributeUsage(AttributeTargets.Class)]
public class IAPSaleNameAttribute : Attribute
{
	private string m_sale_name = string.Empty;
	public IAPSaleNameAttribute(string name)
	{
		this.m_sale_name = name;
	}

	public string SaleName
	{
		get { return this.m_sale_name; }
	}
}
