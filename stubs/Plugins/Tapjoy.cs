/*
 * Stand-in for Tapjoy's SDK (an ad service): it keeps a points balance, opens and closes its offer
 * wall on ShowOffers, and lets the host add points as a user finishing an offer would.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TapjoyViewType
{
	OFFERWALL
}

public static class TapjoyPlugin
{
	private static int s_points = 0;

	public static event Action<int> tapPointsEarned;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action showOffersFailed;
	public static event Action spendTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;

	// The host's part: a user finished an offer.
	public static void add_points(int points)
	{
		s_points += points;
		Debug.Log("[Tapjoy] earned " + points + " points, balance " + s_points);
		if (tapPointsEarned != null)
			tapPointsEarned(points);
	}

	public static void ensure_instance() { }

	public static void EnableLogging(bool enable) { }

	public static void RequestTapjoyConnect(string app_id, string secret_key)
	{
		RequestTapjoyConnect(app_id, secret_key, new Dictionary<string, string>());
	}

	public static void RequestTapjoyConnect(string app_id, string secret_key, Dictionary<string, string> flags)
	{
		Debug.Log("[Tapjoy] connect " + app_id + " " + string.Join(",", flags.Keys));
	}

	public static void ShowOffers()
	{
		Debug.Log("[Tapjoy] offer wall opened and closed");
		if (viewOpened != null)
			viewOpened(TapjoyViewType.OFFERWALL);
		if (viewClosed != null)
			viewClosed(TapjoyViewType.OFFERWALL);
	}

	public static void AppPause() { Debug.Log("[Tapjoy] app paused"); }

	public static void AppResume() { Debug.Log("[Tapjoy] app resumed"); }

	public static void ActionComplete(string action_id)
	{
		Debug.Log("[Tapjoy] action complete " + action_id);
	}

	public static void ShowDefaultEarnedCurrencyAlert() { }

	public static int QueryTapPoints()
	{
		return s_points;
	}

	public static void GetTapPoints()
	{
		if (getTapPointsSucceeded != null)
			getTapPointsSucceeded(s_points);
	}

	public static void SpendTapPoints(int points)
	{
		if (points > s_points)
		{
			if (spendTapPointsFailed != null)
				spendTapPointsFailed();
			return;
		}

		s_points -= points;
		if (spendTapPointsSucceeded != null)
			spendTapPointsSucceeded(s_points);
	}
}
