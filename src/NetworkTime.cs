/*
 * Holds the game's confirmed server date and projects it forward with Time.time, persisting it in
 * PlayerPrefs on pause and quit. initialize wires it to session, connection, date and per-frame
 * events, then loads the saved date and asks NetworkStateManager for a fresh one. A requery is
 * triggered on connect, on resume, and every two minutes while connected without a confirmed date.
 * An incoming date is accepted only if it is later than the last confirmed one.
 */
using UnityEngine;
using System;

// This class sets functionality around networktime itializations etc.
public class NetworkTime : MonoBehaviour
{

    #region Constants

	private const string LAST_NETWORK_CONNECT_DATE_KEY = "NetworkStateManager::LastNetworkDate";

	static private bool s_is_initialized = false;
	private const float REQUERY_SECONDS = 2f * 60f;

	#endregion

	#region Private Data Members

	private static float s_query_heartbeat = 0;
	
	#endregion

    #region Public Events

	public static event Action<DateTime> on_date_query_success_event;
	public static event Action on_date_query_fail_event;

    #endregion

    #region Public Properties

	public static DateTime LastConfirmedDate
	{
		get;
		private set;
	}

	public static float TimeOfLastConfirmedDate
	{
		get;
		private set;
	}

    public static bool IsLoginDateSet
    {
        get;
        private set;
    }

	/// <summary>
	/// Adds whole elapsed seconds since confirmation; e.g. confirmed at Time.time 30.7 and read at
	/// 95.2, floor(64.5) adds 64 seconds. Without a confirmed date it returns default(DateTime).
	/// </summary>
	public static DateTime ProjectedDate
	{
		get
		{
			if (!IsLoginDateSet)
			{
				return new DateTime();
			}

			return LastConfirmedDate.Add(new TimeSpan(0, 0, Mathf.FloorToInt(Time.time - TimeOfLastConfirmedDate)));
		}
	}

	#endregion

    #region Public Methods

	/// <summary>
	/// Runs once; later calls return at the guard. A missing or unparsable saved value leaves
	/// LastConfirmedDate at default(DateTime), so any server date will then be accepted.
	/// </summary>
	public static void initialize()
	{
        // Make sure our listeners are installed
        if (s_is_initialized){ return; }

        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;

        NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
        NetworkStateManager.on_date_set_event += on_date_set_listener;

        UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;

		// Read from player pref.
		long binary_date = new DateTime().ToBinary(); // Get default date
		string saved_date_binary = PlayerPrefs.GetString(LAST_NETWORK_CONNECT_DATE_KEY, binary_date.ToString());
		DateTime last_date = new DateTime();
		if (Int64.TryParse(saved_date_binary, out binary_date))
		{
			try 
			{
				last_date = DateTime.FromBinary(binary_date);
			}
			catch (Exception) 
			{}
		}
		LastConfirmedDate = last_date;

		update_network_date();

        s_is_initialized = true;
	}

	// NOTE: Only one request can happen at a time.
	public static void update_network_date()
	{
		s_query_heartbeat = 0;

		if (NetworkStateManager.isConnected)
		{
			NetworkStateManager.query_network_date();
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Counts frame time toward REQUERY_SECONDS only while connected and unconfirmed;
	/// update_network_date resets the count, so requests repeat every two minutes.
	/// </summary>
	private static void on_unity_update_listener(float delta_time)
	{		
		if(NetworkStateManager.isConnected && !IsLoginDateSet)
		{
			if(s_query_heartbeat < REQUERY_SECONDS)
			{
				s_query_heartbeat += delta_time;
			}
			else
			{
				update_network_date();
			}
		}
	}

	private static void on_network_connected_listener(bool is_connected)
	{
		if(is_connected)
		{
			update_network_date();
		}
	}

	private static void on_application_resume_listener(bool new_session)
	{
		// Until a new date arrives, ProjectedDate returns the default value and saves are skipped.
		IsLoginDateSet = false;

        // Trigger networkdate test and update.
		update_network_date();
    }

	private static void on_application_pause_listener(bool new_session)
	{
		save_last_confirmed_date();
	}

	private static void on_application_quit_listener()
	{
		save_last_confirmed_date();
	}

	private static void on_date_set_listener(DateTime date)
    {
		s_query_heartbeat = 0;

		// NOTE:  This validates that the new date is newer than the last confirmed date.  This is to prevent idle
		// players from setting their time back in hopes to increase their lives.  Now we make sure their new lives
		// are, at a minimum, only as good as the lives they used to have.  
		if(LastConfirmedDate >= date)
		{
			// Equal dates take this branch too, so a cached date replayed by NetworkStateManager
			// ends in the fail event. Nothing is saved, because IsLoginDateSet is now false.
			IsLoginDateSet = false;

			// NOTE:  The first condition is to preserve the behavior they have now.  If they changes their clock
			// we allow it and application continues.  
			LastConfirmedDate = date;
			if (on_date_query_fail_event != null){ on_date_query_fail_event(); }
			
			return;
		}

		LastConfirmedDate = date;
		TimeOfLastConfirmedDate = Time.time;
		IsLoginDateSet = true;

		save_last_confirmed_date();

		if (on_date_query_success_event != null) { on_date_query_success_event(LastConfirmedDate); }
	}

	private static void save_last_confirmed_date()
	{
		if(IsLoginDateSet)
		{
			// Stores the projected date rather than LastConfirmedDate, so the saved value includes
			// time played since confirmation, in the binary form that initialize reads back.
			PlayerPrefs.SetString(LAST_NETWORK_CONNECT_DATE_KEY, ProjectedDate.ToBinary().ToString());
		}
	}

	#endregion
}
