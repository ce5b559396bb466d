/*
 * Probes reachability every ten seconds by connecting a UDP socket to one of a list of SNTP
 * servers. On request, it fetches the server time through an asynchronous chain of connect, send
 * and receive callbacks. Those callbacks store the raw 48-byte reply in a static buffer; a
 * main-thread coroutine polls that buffer, decodes it into a UTC DateTime and raises
 * on_date_set_event. All state is static and shared by the reachability test and the date query,
 * and s_in_progress lets only one of them run at a time until stop() clears it. A failing server
 * is replaced by the next in the list until every server has failed once.
 * The settings' NtpServer, where named, is used in place of the list.
 */
using UnityEngine;

using System.Collections;

using System;
using System.Net.Sockets;
using System.Threading;

public class NetworkStateManager : MonoBehaviour
{
	/// <summary>
	/// Tried in index order from s_current_index, wrapping to the first entry after the last.
	/// </summary>
	private static string[] s_ntp_servers =
	{
		"216.239.32.15",
		"216.239.34.15",
		"216.239.36.15",
		"216.239.38.15",
		"165.193.126.229",
		"216.171.112.36",
		"216.228.192.69",
		"206.246.122.250",
		"216.229.0.179",
		"129.6.15.30",
		"128.138.140.44",
		"128.138.141.172",
		"198.60.73.8",
		"98.175.203.200",
		"64.113.32.5",
		"66.219.116.140",
		"24.56.178.140",
		"64.250.229.100",
		"69.25.96.13",
		"17.254.0.26",
		"17.254.0.27",
		"17.254.0.28",
		"17.254.0.31"
	};

	public class NetworkObject
	{
		public Socket Socket { get; set; }
		public byte[] Data { get; set; }
		public int Flag { get; set; }
		public bool IsConnectTest { get; set; }
	}

	private const string MANAGER_OBJECT_NAME = "NetworkStateManager";
	/// <summary>
	/// Where the settings name an NTP server, it is used in place of s_ntp_servers.
	/// </summary>
	private const string NTP_SERVER_SETTING_KEY = "NtpServer";
	private const float TEST_INTERVAL = 10;
	private const float POLL_RATE = 0.5f;
	private const int TIMEOUT = 3000;
	private const int NTP_MESSAGE_SIZE = 48;
	private const int UDP_PORT_NUMBER = 123;
	private const int FLAG_RECEIVED = 1;
	private const int FLAG_TIMEOUT = 2;
	/// <summary>
	/// Offset of the transmit timestamp in the 48-byte reply: bytes 40 to 43 hold whole seconds,
	/// and 44 to 47 hold the fraction.
	/// </summary>
	private const byte SERVER_OFFSET = 40;

	private static NetworkStateManager s_instance = null;
	private static Timer s_timer = null;
	private static byte[] s_ntp_data = null;
	private static DateTime s_network_date = new DateTime();
	public static event Action<DateTime> on_date_set_event = null;
	private static int s_current_index = 0;
	private static int s_sucessful_index = -1;
	private static int s_failures = 0;
	/// <summary>
	/// Shared by the reachability test and the date query so only one runs at a time; only stop()
	/// clears it.
	/// </summary>
	private static bool s_in_progress = false;

	private static bool s_currently_connected = false;
	/// <summary>
	/// Holds the last reported state, so listeners hear only changes.
	/// </summary>
	private static bool s_previously_connected = false;

	private static NetworkStateManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<NetworkStateManager>();
				if (s_instance == null)
				{
					GameObject parent = new GameObject(MANAGER_OBJECT_NAME);
					s_instance = parent.AddComponent<NetworkStateManager>();
				}
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	public static bool isConnected
	{
		get {
			return s_currently_connected;
		}
	}

    /// <summary>
    /// Subscribing goes through Instance, so it creates the manager and starts its test loop;
    /// unsubscribing never creates one.
    /// </summary>
    public static event Action<bool> OnConnectedEvent 
    {
		add { Instance.on_connected_event += value; }
		remove { if (s_instance != null) { s_instance.on_connected_event -= value; } }
	}

	private event Action<bool> on_connected_event = null;

	private void Start()
	{
		// Only the component held in s_instance continues; any other copy removes itself.
		if (s_instance != this) 
		{
			Destroy(this);
			return;
		}
        SessionManager.OnApplicationResumeEvent += application_resume_event_listener;

        StartCoroutine(continuous_connection_test_coroutine());
	}

	private void check_connection_changed()
	{
		if (on_connected_event != null 
		    && s_previously_connected != s_currently_connected)
		{
			on_connected_event(s_currently_connected);
		}

		s_previously_connected = s_currently_connected;
	}

	private IEnumerator continuous_connection_test_coroutine()
	{
		while (true) 
		{
			if (!s_in_progress)
			{
				s_in_progress = true;
				s_failures = 0;
				connect_async(true);
			}

			yield return new WaitForSeconds(TEST_INTERVAL); // Retest every N seconds.

			// A test's result is reported here after the wait, up to ten seconds after it was
			// taken.
			check_connection_changed();
		}
	}

	private void application_resume_event_listener(bool should_start_new_session)
	{
		check_connection_changed();
	}

	public static void stop()
	{
		if (s_timer != null) 
		{
			s_timer.Dispose ();
			s_timer = null;
		}

		s_in_progress = false;
	}

	// This function is used to trigger a ping and date set. This closes the connection when complete.
	public static void query_network_date()
	{
		Debug.Log("NetworkStateManager: Requestion date from NTP server...");
			
		// When offline or busy, no request is sent; the last received date, if any, is raised
		// again so listeners still get a value.
		if (!isConnected || s_in_progress)
		{
			Debug.Log(string.Format("NetworkStateManager: {0} ", (isConnected ? "Request already in progress!" : "Cannot contact server without network access.")));

			if (s_network_date != new DateTime())
			{
				Debug.Log(string.Format("Returning last received date of: {0} {1} ", s_network_date.ToLongDateString(), s_network_date.ToLongTimeString()));

				if (on_date_set_event != null)
					on_date_set_event(s_network_date);
			}

			return;
		}

		s_ntp_data = null;
		s_current_index = (s_sucessful_index != -1) ? s_sucessful_index : s_current_index;
		s_failures = 0;
		s_in_progress = true;

		connect_async();
		// Coroutines need a MonoBehaviour, so polling is started through Instance and runs on the
		// main thread.
		Instance.StartCoroutine(poll_data_coroutine());
	}

	private static void connect_async(bool is_connect_test = false)
	{
		string server = GameSettings.get_string(NTP_SERVER_SETTING_KEY);
		if (string.IsNullOrEmpty(server))
			server = s_ntp_servers[s_current_index];
		NetworkObject network_object = new NetworkObject();
		try
		{
			network_object.IsConnectTest = is_connect_test;
			network_object.Data = new byte[NTP_MESSAGE_SIZE];
			network_object.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			network_object.Socket.BeginConnect(server, UDP_PORT_NUMBER, on_connect_complete, network_object);
		}
		catch (Exception e)
		{
			on_socket_exception(e, network_object);
		}
	}

	private static void on_connect_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject network_object = async_result.AsyncState as NetworkObject;
			network_object.Socket.EndConnect(async_result);

			// Connecting a datagram socket sends no packets, so success shows a route to the
			// server, not a reply from it.
			s_currently_connected = network_object.Socket.Connected;

			// Are we just doing a connectivity test?
			if (network_object.IsConnectTest)
			{
				// A test needs no reply; stop() frees s_in_progress for the next test or query.
				close_socket(network_object);
				stop(); // Remove timemout object
			}
			else // Proper request...
			{
				byte[] request_data = new byte[NTP_MESSAGE_SIZE];
				request_data[0] = 0x1B; // 27 is offically indicated for a SNTP client
				network_object.Socket.BeginSend(request_data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, new AsyncCallback(on_send_complete), network_object);
			}
		}
		catch (Exception e)
		{
			on_socket_exception(e, async_result.AsyncState as NetworkObject);
		}
	}

	private static void on_send_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject network_object = async_result.AsyncState as NetworkObject;
			async_result = network_object.Socket.BeginReceive( network_object.Data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, new AsyncCallback(on_receive_complete), network_object);
			// The timeout timer is armed only if the receive did not finish at once, and it
			// replaces any earlier timer.
			if (!async_result.IsCompleted)
			{
				if (s_timer != null) 
				{
					s_timer.Dispose ();
				}
				s_timer = new Timer (on_timeout, network_object, TIMEOUT, System.Threading.Timeout.Infinite);
			}
		}
		catch (Exception e)
		{
			on_socket_exception(e, async_result.AsyncState as NetworkObject);
		}
	}

	private static void on_receive_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject network_object = async_result.AsyncState as NetworkObject;

			int flag = network_object.Flag;
			if (Interlocked.CompareExchange(ref flag, FLAG_RECEIVED, 0) != 0)
				return;

			int byte_count = network_object.Socket.EndReceive(async_result);
			// A short read continues into the rest of the buffer; e.g. after 20 bytes, the
			// remaining 28 are read starting at index 20.
			if (byte_count < NTP_MESSAGE_SIZE)
				network_object.Socket.BeginReceive( network_object.Data, byte_count, NTP_MESSAGE_SIZE - byte_count, SocketFlags.None, new AsyncCallback(on_receive_complete), network_object);
			else // Got all the data
			{
				// Storing the full buffer is what ends the polling in poll_data_coroutine.
				s_ntp_data = network_object.Data;
				network_object.Socket.Shutdown(SocketShutdown.Both);
				network_object.Socket.Close();
				stop(); // Remove timemout object
			}
		}
		catch (Exception e)
		{
			on_socket_exception(e, async_result.AsyncState as NetworkObject);
		}
	}

    private static void on_socket_exception(Exception e, NetworkObject network_object)
    {
        // Every error counts a failure and closes the socket. An unreachable network also marks the
        // game offline and ends without trying other servers, while any other error moves on to the
        // next server, as a test or as a query.
        on_failure(network_object);

		// 10051 .. WSAENETUNREACH
        if (e is SocketException && (e as SocketException).SocketErrorCode == SocketError.NetworkUnreachable)
        {
			Debug.Log("NetworkStateManager: Network is Unreachable ");
            s_currently_connected = false;

			stop();
        }
        else
        {
            Debug.Log("NetworkStateManager::on_socket_exception " + e.ToString());
            retry(network_object.IsConnectTest);
        }
    }

	private static void retry(bool is_connect_test = false)
	{
		// With 23 servers, the 23rd failure in one query or test ends it through stop().
		if (s_failures < s_ntp_servers.Length)
		{
			s_current_index = wrap(s_current_index + 1, 0, s_ntp_servers.Length - 1);
			connect_async(is_connect_test);
		}
		else
			stop();
	}

	private static IEnumerator timeout_coroutine(NetworkObject network_object)
	{
		yield return new WaitForSeconds(TIMEOUT);
		int flag = network_object.Flag;
		if (Interlocked.CompareExchange(ref flag, FLAG_TIMEOUT, 0) != 0)
			yield break;

		on_failure(network_object);

		retry();
	}

	/// <summary>
	/// Runs on a thread-pool thread when no reply came within TIMEOUT; it counts a failure and
	/// closes the socket but starts no retry itself.
	/// </summary>
	private static void on_timeout(object obj)
	{
		NetworkObject network_object = obj as NetworkObject;
		int flag = network_object.Flag;

		if (Interlocked.CompareExchange (ref flag, FLAG_TIMEOUT, 0) != 0)
			return;
		
		if (s_timer != null) 
		{
			s_timer.Dispose ();
			s_timer = null;
		}

		on_failure(network_object);
	}

	private static void on_failure(NetworkObject network_object=null)
	{
		s_failures++;
		close_socket(network_object);
	}

	private static void close_socket(NetworkObject network_object)
	{
		if (network_object == null || network_object.Socket == null)
			return;

		try
		{
			// Shutdown is attempted only on a connected socket; errors are logged and swallowed so
			// cleanup never throws into a callback.
			if (network_object.Socket.Connected)
				network_object.Socket.Shutdown(SocketShutdown.Both);
			network_object.Socket.Close();
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	private static IEnumerator poll_data_coroutine()
	{
		// Polling ends when stop() runs, whether or not data came.
		while (s_ntp_data == null && s_in_progress)
			yield return new WaitForSeconds(POLL_RATE);

		// If no data came or the buffer was all zeros, s_network_date is unchanged and listeners
		// receive the previous date.
		if (s_ntp_data != null)
			parse_ntp_data();

		if (on_date_set_event != null)
			on_date_set_event(s_network_date);
	}

	private static void parse_ntp_data()
    {
		// Check to see if there is valid data.
		bool is_empty = true;
		for (int i = 0; i < NTP_MESSAGE_SIZE; ++i)
			if (s_ntp_data[i] != 0)
			{
				is_empty = false;
				break;
			}

		if (is_empty)
		{
			Debug.Log("NetworkStateManager.s_ntp_data is empty!");
			return;
		}

        //Offset to get to the "Transmit Timestamp" field (time at which the reply 
        //departed the server for the client, in 64-bit timestamp format."

        //Get the seconds part
        ulong intPart = (ulong)s_ntp_data[SERVER_OFFSET + 0] << 24 | (ulong)s_ntp_data[SERVER_OFFSET + 1] << 16 | (ulong)s_ntp_data[SERVER_OFFSET + 2] << 8 | (ulong)s_ntp_data[SERVER_OFFSET + 3];

        //Get the seconds fraction
        ulong fractPart = (ulong)s_ntp_data[SERVER_OFFSET + 4] << 24 | (ulong)s_ntp_data[SERVER_OFFSET + 5] << 16 | (ulong)s_ntp_data[SERVER_OFFSET + 6] << 8 | (ulong)s_ntp_data[SERVER_OFFSET + 7];

        // Seconds become milliseconds and the fraction is scaled by 1000/2^32; e.g. intPart 3600
        // and fractPart 0x80000000 give 3,600,000 + 500 = 3,600,500 ms, which added to the 1900
        // epoch below is 01:00:00.5 UTC on 1 January 1900.
        ulong milliseconds = (intPart * 1000) + (fractPart * 1000) / 0x100000000L;

        //**UTC** time
        s_network_date = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        s_network_date = s_network_date.AddMilliseconds((long)milliseconds);

		// Reset data.
		s_ntp_data = null;

		Debug.Log("NetworkStateManager: Server date is " + s_network_date.ToLongDateString() + " " + s_network_date.ToLongTimeString());
    }

	/// <summary>
	/// Maps any integer into min..max inclusive; e.g. wrap(23, 0, 22) gives 0, and wrap(-1, 0, 22)
	/// adds 23 to get 22.
	/// </summary>
	private static int wrap(int value, int min, int max)
	{
		int range = max - min + 1;
		// Negative values are lifted by whole ranges first, since the C# % operator keeps the sign
		// of the dividend.
		if (value < min)
			value += range * ((min - value) / range + 1);
		return min + (value - min) % range;
	}
}
