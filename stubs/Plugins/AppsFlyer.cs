/*
 * Stand-in for the AppsFlyer attribution SDK: it prints what it is given.
 */
using UnityEngine;

public static class AppsFlyer
{
	public static void track_purchase(string usd_price)
	{
		Debug.Log("[AppsFlyer] purchase of " + usd_price + " USD");
	}
}
