/*
 * Connects TapjoyPlugin as an incentivized provider and turns its point balance into rewards
 * reported to the ad system object. initialize subscribes to the plugin's events, connects, loads
 * lifetime totals and starts a heartbeat coroutine that polls the balance with growing delays.
 * Each poll result goes through get_spendable_points and spend_points, which act on the static
 * reward method. MethodOne spends the points on the server and rewards in the spend callback,
 * MethodTwo rewards growth over the stored lifetime total, and MethodThree rewards only from the
 * points-earned event. Lifetime totals persist in PlayerPrefs under keys that include the
 * advertiser ID, so nothing is saved until that ID arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapjoyAdapter : AdWrapperBase, IIncentivized
{
	public enum Method { MethodOne, MethodTwo, MethodThree };
	private const string TAPJOY_HEARTBEAT_COROUTINE_NAME = "tapjoy_heartbeat_coroutine";
	/// <summary>
	/// Base keys; "::" and the advertiser ID are appended to form the keys actually used.
	/// </summary>
	private const string LIFETIME_TAPJOY_POINTS_SAVE_KEY = "TapjoyAdapter::LifeTimeTapjoyPoints";
	private const string LIFETIME_TAPJOY_POINTS_AWARDED_SAVE_KEY = "TapjoyAdapter::LifeTimeTapjoyPointsAwarded";
	
	[SerializeField]
	private bool 				m_show_reward_notification				= false;
	/// <summary>
	/// Prevents overlapping GetTapPoints requests; it is cleared only in
	/// get_tap_points_succeeded_listener.
	/// </summary>
	private bool 				m_loading_tap_points					= false;
	private GameObject 			m_ad_system_object						= null;
	/// <summary>
	/// Seconds of heartbeat waiting since the last show, reported with reward metrics as the time
	/// to reward.
	/// </summary>
	private float 				m_heartbeat_elapsed						= 0.0f;
	private int 				m_lifetime_tapjoy_points				= 0;
	private string 				m_lifetime_tapjoy_points_save_key		= null;
	private int 				m_lifetime_tapjoy_points_awarded		= 0;
	private string 				m_lifetime_tapjoy_points_awarded_save_key = null;
	
	/// <summary>
	/// Poll delays in seconds; the coroutine moves one slot per poll and then stays on the last
	/// one.
	/// </summary>
	[SerializeField]
	private float[] 			m_get_tap_points_heartbeat_seconds		= new float[] { 1.0f, 2.0f, 4.0f, 8.0f, 10.0f, 15.0f };
	/// <summary>
	/// The ad system gets delayedIncentivized when the poll at this index is sent; with the
	/// defaults that follows waits of 1, 2, 4 and 8 seconds after a restart.
	/// </summary>
	[SerializeField]
	private int					m_heartbeat_warn_index					= 4;
	/// <summary>
	/// Starts at the last slot, so polling stays slow until show resets it to 0.
	/// </summary>
	private int					m_heartbeat_index						= 5;
	/// <summary>
	/// Static, so it is shared by every instance and can be set before initialize.
	/// </summary>
	private static Method		s_reward_method							= Method.MethodOne;

	void IIncentivized.show(string placement_alias)
	{
		// Restart heartbeat from the fast state
		m_heartbeat_index = 0;
		m_heartbeat_elapsed = 0.0f;

		TapjoyPlugin.ShowOffers();
	}

	void IIncentivized.cache(string placement_alias)
	{
		// Tapjoy has no cache concept
	}

	void IIncentivized.on_pause()
	{
		TapjoyPlugin.AppPause();
	}

	void IIncentivized.on_unpause()
	{
		TapjoyPlugin.AppResume();
	}

	void IIncentivized.on_quit()
	{
	}

	/// <summary>
	/// The setter writes through to PlayerPrefs once the key exists; until then the value lives
	/// only in memory.
	/// </summary>
	private int LifeTimeTapjoyPoints
	{
		get { return m_lifetime_tapjoy_points; }
		set
		{
			m_lifetime_tapjoy_points = value;
			if (!string.IsNullOrEmpty(m_lifetime_tapjoy_points_save_key))
			{
				PlayerPrefs.SetInt(m_lifetime_tapjoy_points_save_key, m_lifetime_tapjoy_points);
			}
		}
	}

	private int LifeTimeTapjoyPointsAwarded
	{
		get { return m_lifetime_tapjoy_points_awarded; }
		set
		{
			m_lifetime_tapjoy_points_awarded = value;
			if (!string.IsNullOrEmpty(m_lifetime_tapjoy_points_awarded_save_key))
			{
				PlayerPrefs.SetInt(m_lifetime_tapjoy_points_awarded_save_key, m_lifetime_tapjoy_points_awarded);
			}
		}
	}

	public static Method RewardMethod
	{
		get { return s_reward_method; }
		set { s_reward_method = value; }
	}

	/// <summary>
	/// Set by the view opened and closed listeners.
	/// </summary>
	public static bool IsViewShowing
	{
		get;
		private set;
	}

	public static void action_complete(string action_id)
	{
		TapjoyPlugin.ActionComplete(action_id);
	}

	// ------------------------------------------------------------------
	// Wrapper for Core API
	// ------------------------------------------------------------------

	public override string get_identity()
	{
		return "Tapjoy";
	}

	public override void initialize(string callback_handler)
	{
		// May be null; every SendMessage in this class checks for that.
		m_ad_system_object = GameObject.Find(callback_handler);

		TapjoyPlugin.ensure_instance();

		if (Debug.isDebugBuild)
		{
			TapjoyPlugin.EnableLogging(true);
		}

		string app_id = AppIDs.TapjoyID;
		string secret_key = AppIDs.TapjoySecretKey;

		// shutdown removes exactly these seven handlers.
		TapjoyPlugin.tapPointsEarned += on_tap_points_earned_listener;
		TapjoyPlugin.getTapPointsSucceeded += get_tap_points_succeeded_listener;
		TapjoyPlugin.viewOpened += view_opened_listener;
		TapjoyPlugin.viewClosed += view_closed_listener;
		TapjoyPlugin.showOffersFailed += offer_wall_failed_to_load_listener;
		TapjoyPlugin.spendTapPointsFailed += spend_tap_points_failed_listener;
		TapjoyPlugin.spendTapPointsSucceeded += spend_tap_points_succeeded_listener;

		if (Platforms.IsAmazon)
		{
			// When Platforms.IsAmazon is true, the connect request carries a flag that disables
			// the advertising ID check.
			Dictionary<string, string> connect_flags = new Dictionary<string, string> { { "disable_advertising_id_check", "true" } };
			TapjoyPlugin.RequestTapjoyConnect(app_id, secret_key, connect_flags);
		}
		else
		{
			TapjoyPlugin.RequestTapjoyConnect(app_id, secret_key);
		}

		// If the advertiser ID is not known yet, this only subscribes, and the totals load when
		// the ID arrives.
		load_lifetime_total();

		CoroutineManager.Instance.start_coroutine(this, TAPJOY_HEARTBEAT_COROUTINE_NAME, get_tap_points_coroutine());
	}

	public override void shutdown()
	{
		TapjoyPlugin.tapPointsEarned -= on_tap_points_earned_listener;
		TapjoyPlugin.getTapPointsSucceeded -= get_tap_points_succeeded_listener;
		TapjoyPlugin.viewOpened -= view_opened_listener;
		TapjoyPlugin.viewClosed -= view_closed_listener;
		TapjoyPlugin.showOffersFailed -= offer_wall_failed_to_load_listener;
		TapjoyPlugin.spendTapPointsFailed -= spend_tap_points_failed_listener;
		TapjoyPlugin.spendTapPointsSucceeded -= spend_tap_points_succeeded_listener;

		CoroutineManager.Instance.stop_coroutine(this, TAPJOY_HEARTBEAT_COROUTINE_NAME);
	}

	private void load_lifetime_total()
	{
		if (string.IsNullOrEmpty(m_lifetime_tapjoy_points_save_key))
		{
			// Removing the handler before adding it keeps a repeated call from subscribing twice.
			DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
			return;
		}

		// A missing key leaves the in-memory total unchanged.
		if (PlayerPrefs.HasKey(m_lifetime_tapjoy_points_save_key))
		{
			m_lifetime_tapjoy_points = PlayerPrefs.GetInt(m_lifetime_tapjoy_points_save_key);
		}

		if (PlayerPrefs.HasKey(m_lifetime_tapjoy_points_awarded_save_key))
		{
			m_lifetime_tapjoy_points_awarded = PlayerPrefs.GetInt(m_lifetime_tapjoy_points_awarded_save_key);
		}
	}

	private void on_advertiser_id_obtained_listener(string id)
	{
		// Unsubscribes first so the handler runs once; load_lifetime_total then finds the keys and
		// reads the saved totals.
		DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;
		m_lifetime_tapjoy_points_save_key = LIFETIME_TAPJOY_POINTS_SAVE_KEY + "::" + id;
		m_lifetime_tapjoy_points_awarded_save_key = LIFETIME_TAPJOY_POINTS_AWARDED_SAVE_KEY + "::" + id;
		load_lifetime_total();
	}

	public override void enable_test_mode()
	{
		// Tapjoy doesn't have a test mode.
	}

	public override void create_platform_interstitial(Hashtable value_table)
	{
		// Tapjoy doesn't take any platform values
	}

	/// <summary>
	/// A missing or non-string entry gives null, which show ignores.
	/// </summary>
	public override void create_platform_incentivized(Hashtable value_table)
	{
		// Tapjoy doesn't take any platform values
		((IIncentivized)this).show(value_table["PLACEMENT_ID"] as string);
	}

	public override void create_platform_banner(Hashtable value_table)
	{
	}

	// ------------------------------------------------------------------
	// Local Methods
	// ------------------------------------------------------------------

	private void send_get_tap_points_request()
	{
		if (!m_loading_tap_points)
		{
			m_loading_tap_points = true;
			TapjoyPlugin.GetTapPoints();
		}
	}

	private IEnumerator get_tap_points_coroutine()
	{
		while (true)
		{
			send_get_tap_points_request();

			// Save off the current timer state before updating to the next time
			int current_index = m_heartbeat_index;
			// Delays grow as 1, 2, 4, 8, 10 and 15 seconds, then stay at 15.
			if (m_heartbeat_index < m_get_tap_points_heartbeat_seconds.Length - 1)
			{
				m_heartbeat_index++;
			}

			// Check our metrics for a delayed incentivized award, so we can show a different message
			if (current_index == m_heartbeat_warn_index && m_ad_system_object != null)
			{
				m_ad_system_object.SendMessage("delayedIncentivized", get_identity());
			}

			// Added before the wait, so the metric also counts the delay still in progress.
			m_heartbeat_elapsed += m_get_tap_points_heartbeat_seconds[current_index];
			yield return new WaitForSeconds(m_get_tap_points_heartbeat_seconds[current_index]);
		}
	}

	private void offer_wall_failed_to_load_listener()
	{
		if (m_ad_system_object != null)
		{
			m_ad_system_object.SendMessage("failedToLoadIncentivized", get_identity());
		}
	}

	private void view_opened_listener(TapjoyViewType viewType)
	{
		if (m_ad_system_object != null)
		{
			m_ad_system_object.SendMessage("displayedIncentivized", get_identity());
		}
		IsViewShowing = true;
	}

	private void view_closed_listener(TapjoyViewType type)
	{
		// Refresh the data, as it might be stale.
		send_get_tap_points_request();

		if (m_ad_system_object != null)
		{
			m_ad_system_object.SendMessage("dismissedIncentivized", get_identity());
		}
		IsViewShowing = false;
	}

	private void on_tap_points_earned_listener(int points)
	{
		// Only MethodThree rewards here; the other methods ignore this event and rely on polling.
		if (points <= 0)
		{
			return;
		}

		switch (s_reward_method)
		{
			case Method.MethodThree:
			{
				reward_points(points);
				break;
			}
		}
	}

	private void get_tap_points_succeeded_listener(int points)
	{
		// Clearing the flag lets the next heartbeat send another request.
		m_loading_tap_points = false;

		points = get_spendable_points(points);
		if (points == 0)
		{
			return;
		}

		spend_points(points);
	}

	private int get_spendable_points(int points)
	{
		// Only MethodTwo counts the balance found at the first check as already rewarded; the
		// other methods reward it.
		if (s_reward_method == Method.MethodTwo && !PlayerPrefs.HasKey(m_lifetime_tapjoy_points_save_key))
		{
			// The first balance seen under MethodTwo becomes the baseline; a first balance of 50
			// gives 50 - 50 = 0 to spend.
			LifeTimeTapjoyPoints = points;
		}

		if (points == 0)
		{
			// we gotta wait
			return 0;
		}

		// A balance below the lifetime total is only logged as a metric; under MethodTwo the
		// difference is then clamped to 0.
		if (points < LifeTimeTapjoyPoints)
		{
			Metrics.track_event(new MetricEventData("TapjoyLifetimePointError", "Monetization", "Incentivized"));
		}

		// In this case, the points we get might be the entire lifetime amount,
		// or they might be what we know we havent sent out yet. check for this.
		if (s_reward_method == Method.MethodTwo)
		{
			// Example: a balance of 120 against a lifetime total of 100 gives 20 to spend.
			points -= LifeTimeTapjoyPoints;
		}

		return Mathf.Max(0, points);
	}

	private void spend_points(int points_to_spend)
	{
		if (points_to_spend <= 0)
		{
			return;
		}

		// The lifetime total grows under every method before the method-specific step runs.
		LifeTimeTapjoyPoints += points_to_spend;

		if (s_reward_method == Method.MethodOne)
		{
			// The reward for MethodOne follows in spend_tap_points_succeeded_listener once the
			// server confirms the spend.
			TapjoyPlugin.SpendTapPoints(points_to_spend);
		}
		else if (s_reward_method == Method.MethodTwo)
		{
			reward_points(points_to_spend);
		}
	}

	private void reward_points(int points)
	{
		// The awarded total is saved through the property setter before anyone is notified.
		LifeTimeTapjoyPointsAwarded += points;

		Dictionary<string, string> data_dict = new Dictionary<string, string>
		{
			{ "PROVIDER_NAME", get_identity() },
			{ "REWARD_AMOUNT", points.ToString() }
		};
		if (m_ad_system_object != null)
		{
			// Both messages carry the same JSON with the provider name and the amount.
			m_ad_system_object.SendMessage("rewardGranted", MiniJsonExtensions.to_json(data_dict));
			m_ad_system_object.SendMessage("rewardedIncentivized", MiniJsonExtensions.to_json(data_dict));
		}

		Metrics.track_event(new MetricEventData("TapjoyTimeToReward", "Monetization", "Incentivized", null, m_heartbeat_elapsed));

		if (m_show_reward_notification)
		{
			TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();
		}
	}

	// Event: Tapjoy has completed our request to spend AWARDED tap points, using SpendTapPoints
	private void spend_tap_points_succeeded_listener(int remaining_amount)
	{
		// Track when we think we're overdrawn
		if (LifeTimeTapjoyPoints <= 0)
		{
			// Only logged; the reward calculation below still runs.
			Metrics.track_event(new MetricEventData("TapjoyErrorOverdrawnSpend", "Monetization", "Incentivized", null, m_heartbeat_elapsed));
		}

		// Rewards the tracked total minus what the server reports is left; a total of 30 with 0
		// remaining rewards 30.
		int points = LifeTimeTapjoyPoints - remaining_amount;
		// A leftover balance, whether from the callback or from a fresh query, is logged but does
		// not stop the reward.
		if (remaining_amount != 0 || TapjoyPlugin.QueryTapPoints() != 0)
		{
			Metrics.track_event(new MetricEventData("TapjoyErrorPartialSpend", "Monetization", "Incentivized", null, remaining_amount));
		}

		if (points <= 0)
		{
			Metrics.track_event(new MetricEventData("TapjoyErrorZeroSpend", "Monetization", "Incentivized"));
			return;
		}

		reward_points(points);
		// Resets the tracked total to the balance the plugin now reports, so under MethodOne it
		// holds only points not yet rewarded.
		LifeTimeTapjoyPoints = TapjoyPlugin.QueryTapPoints();
	}

	// Event: Tapjoy has failed to complete a request to spend points, using SpendTapPoints
	public void spend_tap_points_failed_listener()
	{
		// Only notifies; the amount already added to LifeTimeTapjoyPoints in spend_points stays
		// counted.
		Dictionary<string, string> data_dict = new Dictionary<string, string>
		{
			{ "PROVIDER_NAME", get_identity() },
			{ "REWARD_FAILED_MESSAGE", "Tapjoy failed to spend points" }
		};

		if (m_ad_system_object != null)
		{
			m_ad_system_object.SendMessage("rewardFailedToGrant", MiniJsonExtensions.to_json(data_dict));
		}
	}
}
