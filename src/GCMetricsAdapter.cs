using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;


public class GCMetricsAdapter : MetricsAdapterBase
{
#region Constants
	private const int GCMETRICS_DATA_VERSION = 1;
	private const int MAX_EVENT_BUFFER_CAPACITY = 10;
	private const int MAX_PACKET_QUEUE_CAPACITY = 50;
	private const int MAX_PACKETS_ON_DISK = 500; //1 MB if each packet is approximately 2K bytes

	private const float NETWORK_CONNECTION_POLL_SECS = 10.0f;
	private const float EVENT_BUFFER_POLL_SECS = 80.0f;		//you must be in foreground 80 seconds before an event buffer will be added
	private const float PACKET_QUEUE_POLL_SECS = 1.0f;

	private const string ADAPTER_NAME = "GCMetricsAdapter";

	//PlayerPref keys.
	private const string EVENT_COUNTER_SAVE_KEY = "gcmetrics.eventcounter";
	private const string SESSION_NUM_KEY        = "session_num";
	private const string USER_ID_KEY            = "user_id";
#endregion

#region members
	[System.Diagnostics.DebuggerDisplay("ID = {ID}")]
	private struct IdJsonPair
	{
		public readonly long ID;
		public readonly string Json;

		public IdJsonPair(long id, string json)
		{
			ID = id;
			Json = json;
		}
	}

	public bool Initialized { get; private set; }

	//stores unchanging members for constructing the JSON packet header
	private Dictionary<string, object> m_json_packet_header = new Dictionary<string, object>();

	//stores members that get reset before reuse.
	private Dictionary<string, object> m_reusable_event_json_object = new Dictionary<string, object>();

	private long m_event_counter;

	//reused to build the full event name
	private StringBuilder m_full_event_name_builder = new StringBuilder();

	//stores all events that have been tracked until MAX_EVENT_BUFFER_CAPACITY is reached or a session ends; a packet is built and added to m_json_packet_queue
	private List<IdJsonPair> m_metric_event_buffer = new List<IdJsonPair>();

	//stores full json packets for events that haven't been sent to the server yet; when MAX_PACKET_QUEUE_CAPACITY is reached packets are cached to disk and deleted from this queue
	private LinkedList<IdJsonPair> m_json_packet_queue = new LinkedList<IdJsonPair>();

	//stores all packet ids that are in the cached directory (in SaveDirectory) sorted in numerical order by its id
	private List<long> m_packet_ids_on_disk = new List<long>();

	private bool m_is_sending_to_server;
	private string m_advertiser_id = string.Empty;

#region Properties
	public static string SaveDirectory {
		get {
			if (!string.IsNullOrEmpty(s_save_directory)) {
			    return s_save_directory;
			}
			
			string internal_storage_path = DeviceUtilities.get_internal_storage_path();
			
			s_save_directory = !string.IsNullOrEmpty(internal_storage_path) ? internal_storage_path : Application.persistentDataPath;
			s_save_directory += "/gcmetrics/";

			return s_save_directory;
		}
	}
#endregion
#endregion

#region Unique Singleton
	private static object s_coroutine_object = new object();
	private static string s_save_directory = string.Empty;
#endregion

#region Init/clear
	public override void init(string advertiser_id, bool new_player, bool test_mode)
	{
		if(Initialized)
			return;
		
		//load members.
		load();

		//subscribe to events.
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;

		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;

		NetworkTime.initialize();

		//save the static portion of the json packet header
		m_json_packet_header["data_version"] = GCMETRICS_DATA_VERSION;
		m_json_packet_header["app_id"]  = AppIDs.InternalCrossPromotionID;
		m_json_packet_header["advertiser_id"] = advertiser_id;
		m_json_packet_header[USER_ID_KEY] = string.Empty;
		m_json_packet_header[SESSION_NUM_KEY] = SessionManager.get_num_sessions_played();
		
		m_advertiser_id = advertiser_id;
		
		// start up the coroutines that will handle the buffering stack
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "event_buffer_poll_coroutine", event_buffer_poll_coroutine());
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "packet_queue_poll_coroutine", packet_queue_poll_coroutine());
		
		Initialized = true;
	}

	private void load()
	{
		string event_counter_record_str = PlayerPrefs.GetString(EVENT_COUNTER_SAVE_KEY, string.Empty);
		long event_counter = 0;
		if(long.TryParse(event_counter_record_str,out event_counter))
		{
			m_event_counter = event_counter;	
		}
		else
		{
			m_event_counter = 0;
		}

		get_directory_listing();
	}
	
	//retrieve the files on disk into m_packet_ids_on_disk and sort them numerically by id
	private void get_directory_listing()
	{
		if(!Directory.Exists(SaveDirectory))
			return;
		
		try
		{
			IEnumerable<string> full_paths = Directory.GetFiles(SaveDirectory);
			IEnumerable<string> file_names = full_paths.Select((string path) => Path.GetFileName(path));
			foreach(string file_name in file_names)
			{
				long packet_id;
				if(long.TryParse(file_name, out packet_id))
				{
					m_packet_ids_on_disk.Add(packet_id);
				}
			}
			m_packet_ids_on_disk.Sort();
		}
		catch (Exception e)
		{
		}
	}
	
	private string get_files_on_disk(string separator="\n")
	{
		StringBuilder sb = new StringBuilder();
		m_packet_ids_on_disk.ForEach((id)=>{sb.Append(id).Append(separator);});
		if(sb.Length >= separator.Length)
		{
			sb.Length -= separator.Length;
		}
		return sb.ToString();
	}
	
	private void save()
	{
		if(!Initialized)
			return;
		
		PlayerPrefs.SetString(EVENT_COUNTER_SAVE_KEY, m_event_counter.ToString("D"));
	}

	//this is a good place to flush the buffer and write them to disk
	private void on_application_quit_listener()
	{
		if(!Initialized)
			return;

		flush_event_buffer_to_memory_queue();
		flush_memory_queue_to_disk();
	}

	//this is a good place to flush the buffer and write them to disk
	private void on_application_pause_listener(bool end_session)
	{
		if(!Initialized)
			return;

		flush_event_buffer_to_memory_queue();
		flush_memory_queue_to_disk();
	}

	private void on_network_connected_listener(bool is_connected)
	{
		//nothing for now
	}
#endregion

	public override void set_user_id(string user_id)
	{
		m_json_packet_header[USER_ID_KEY] = user_id;

		flush_event_buffer_to_memory_queue();
	}

#region Tracking code
	public override void track_event(MetricEventData event_data)
	{
		if(Application.isEditor)
			return;

		if(!can_send_event())
			return;

		build_event_json_object(event_data);
		string event_json_str = MiniJsonExtensions.to_json(m_reusable_event_json_object);

		m_metric_event_buffer.Add(new IdJsonPair(m_event_counter, event_json_str));
		m_event_counter++;

		if(m_metric_event_buffer.Count >= MAX_EVENT_BUFFER_CAPACITY)
		{
			flush_event_buffer_to_memory_queue();		//converts m_metric_event_buffer to a packet
		}
	}

	public override bool can_send_event()
	{
		//nothing to do
		return true;
	}

	private void build_event_json_object(MetricEventData event_data)
	{
		m_reusable_event_json_object.Clear();
		m_reusable_event_json_object["timestamp"] = DateTimeUtilities.get_milliseconds_since_epoch();
		if(!NetworkTime.IsLoginDateSet)
			m_reusable_event_json_object["network_time_delta"] = string.Empty;
		else
		{
			long delta = (long)(NetworkTime.ProjectedDate - System.DateTime.UtcNow).TotalSeconds;
			m_reusable_event_json_object["network_time_delta"] = delta;
		}
		m_reusable_event_json_object["timezone"] = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;
		m_reusable_event_json_object["id"] = m_event_counter;

		//build the name
		process_event_name(event_data);
		
		process_event_value(event_data);
		
		process_global_and_additional_data(event_data);
	}
	
	private void process_event_name(MetricEventData event_data)
	{
		m_full_event_name_builder.Length = 0;
		if(!string.IsNullOrEmpty(event_data.PrimaryType))
		{
			m_full_event_name_builder.Append(event_data.PrimaryType);
			m_full_event_name_builder.Append(":");
			
			if(!string.IsNullOrEmpty(event_data.SecondaryType))
			{
				m_full_event_name_builder.Append(event_data.SecondaryType);
				m_full_event_name_builder.Append(":");
				
				if(!string.IsNullOrEmpty(event_data.TertiaryType))
				{
					m_full_event_name_builder.Append(event_data.TertiaryType);
					m_full_event_name_builder.Append(":");
				}
			}
		}
		m_full_event_name_builder.Append(event_data.EventName);
		m_reusable_event_json_object["name"] = m_full_event_name_builder.ToString();
	}
	
	private void process_event_value(MetricEventData event_data)
	{
		if(!event_data.HasEventValue)
			return;
		
		m_reusable_event_json_object["event_value"] = event_data.ValueToString;
	}
	
	private void process_global_and_additional_data(MetricEventData event_data)
	{
		if(event_data.AdditionalData!=null && event_data.AdditionalData.Count > 0)
		{
			m_reusable_event_json_object["event_data"] = event_data.AdditionalData;
		}

		if(Metrics.Instance.GlobalEventData.Count > 0)
		{
			m_reusable_event_json_object["global_data"] = Metrics.Instance.GlobalEventDataJsonString;
		}
	}
#endregion
	
#region Buffer/packet methods
	
	
	[System.Diagnostics.Conditional("DEBUG")]
	private static void validate_string_length(string key, string value, int limit)
	{
		int value_bytes = System.Text.Encoding.UTF8.GetByteCount(value);
		if(value_bytes > limit) {
		}
	}
	
	private void flush_event_buffer_to_memory_queue()
	{
		save();

		//nothing to do if the event buffer is empty
		if(m_metric_event_buffer.Count <= 0)
		{
			return;
		}

		long last_id = m_metric_event_buffer.Last().ID;

		//build a json packet from the event buffer
		string json_packet = build_json_packet_from_event_buffer();

		//add the packet to a queue that'll be written to disk and/or sent to server
		add_to_json_packet_queue(new IdJsonPair(last_id, json_packet));
		
		//clear the event buffer because these events are already captured in the packet that was just created
		m_metric_event_buffer.Clear();
	}

	private void flush_memory_queue_to_disk()
	{
		if(m_json_packet_queue.Count > 0)
		{
			//skip the packet that is being sent to the server
			LinkedListNode<IdJsonPair> node = m_json_packet_queue.Last;
			if(m_is_sending_to_server)
			{
				node = node.Previous;
			}

			LinkedListNode<IdJsonPair> previous;
			for(; node != null; node = previous)
			{
				previous = node.Previous;
				write_json_packet_to_disk(node.Value);
				m_json_packet_queue.Remove(node);
			}
		}
	}

	private void add_to_json_packet_queue(IdJsonPair packet)
	{
		//remove the oldest packet when the queue is full
		if(m_json_packet_queue.Count >= MAX_PACKET_QUEUE_CAPACITY)
		{
			LinkedListNode<IdJsonPair> oldest = m_json_packet_queue.Last;
			if(m_is_sending_to_server)	//skip the packet that is being sent to the server
			{
				oldest = oldest.Previous;
			}

			if(oldest != null)
			{
				write_json_packet_to_disk(oldest.Value);
				m_json_packet_queue.Remove(oldest);
			}
		}

		//put newest packet in beginning of the queue (second priority)
		m_json_packet_queue.AddFirst(packet);
	}

	private void write_json_packet_to_disk(IdJsonPair packet)
	{
		//a packet loaded from disk is written over in place, so it needs no room of its own
		bool is_on_disk = m_packet_ids_on_disk.Contains(packet.ID);

		//remove old files if necessary
		int max_delete = m_packet_ids_on_disk.Count - MAX_PACKETS_ON_DISK + (is_on_disk ? 0 : 1);
		for(int i=0;i<max_delete;i++)
		{
			try
			{
				string name = m_packet_ids_on_disk[0].ToString();
				File.Delete(SaveDirectory + name);
			}
			catch (Exception e)
			{
			}
			m_packet_ids_on_disk.RemoveAt(0);//index for oldest packet
		}

		//write the new packet to disk
		try
		{
			if(!Directory.Exists(SaveDirectory))
			{
				Directory.CreateDirectory(SaveDirectory);
			}

			string path = SaveDirectory + packet.ID.ToString();
			File.WriteAllText(path, packet.Json);

			//put packed id on the disk record stack, unless it was loaded from there
			if(!m_packet_ids_on_disk.Contains(packet.ID))
			{
				m_packet_ids_on_disk.Add(packet.ID);
			}
		}
		catch (Exception e)
		{
		}
	}

	//builds a json packet suitable to be sent to the server
	private string build_json_packet_from_event_buffer()
	{
		//make sure session_num_played is up to date
		m_json_packet_header[SESSION_NUM_KEY] = SessionManager.get_num_sessions_played();
		m_json_packet_header["packet_id"] = m_metric_event_buffer.Last().ID;

		StringBuilder sb = new StringBuilder();
		sb.Append("{");
		sb.Append(make_json_key("header"));
			sb.Append(MiniJsonExtensions.to_json(m_json_packet_header));	//"{'bla':'bla', 'bla':'bla'}" or "{}" or "{'bla0':<valid_json>,  'bla1':<valid_json>}"
		sb.Append(",");

		sb.Append(make_json_key("events_block"));
		sb.Append("[");

		//list of valid events "[<valid_json>,  <valid_json>]" or "[]"
		for(int i=0;i<m_metric_event_buffer.Count; ++i)
		{
			if(i > 0)
			{
				sb.Append(",");
			}
			sb.Append(m_metric_event_buffer[i].Json);
		}
		sb.Append("]}");

		return sb.ToString();
	}
	
	private static string make_json_key(string str) {
		return "\"" + str + "\":";
	}

#endregion

#region Network methods

	private IEnumerator event_buffer_poll_coroutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(EVENT_BUFFER_POLL_SECS);
			flush_event_buffer_to_memory_queue();
		}
	}

	//one packet will be sent to the server every one second from oldest to most recent, or whatever is on the disk
	private IEnumerator packet_queue_poll_coroutine()
	{
		while(true)
		{
			//don't waste CPU processing metrics while network to device connection is down
			if(!NetworkStateManager.isConnected)
			{
				yield return new WaitForSeconds(NETWORK_CONNECTION_POLL_SECS);
			}
			else
			{
				send_packet_to_server();
				yield return new WaitForSeconds(PACKET_QUEUE_POLL_SECS);
			}
		}
	}

	private void send_packet_to_server()
	{
		if(m_is_sending_to_server)
			return;

		if(!NetworkStateManager.isConnected)
			return;

		//data on the disk may not have been considered yet
		if(m_packet_ids_on_disk.Count > 0)
		{
			//is there data in m_json_packet_queue that's already on the disk, if not then load the oldest packet from disk
			bool found_oldest_in_queue = false;
			if(m_json_packet_queue.Count > 0)
			{
				if(m_packet_ids_on_disk.Contains(m_json_packet_queue.Last.Value.ID))
				{
					found_oldest_in_queue = true;
				}
			}

			//in case the queue is empty or the oldest packet in the queue is not on the disk, but there are new packets on the disk.
			if(!found_oldest_in_queue)
			{
				//put the oldest packet on the disk on the packet queue so we'll pick it up and send it on the next cycle
				try
				{
					long id = m_packet_ids_on_disk[0];
					string full_path = SaveDirectory + id.ToString();
					string json_packet = File.ReadAllText(full_path);
					m_json_packet_queue.AddLast(new IdJsonPair(id, json_packet));
				}
				catch (Exception e)
				{
					//forget the packet that could not be read
					m_packet_ids_on_disk.RemoveAt(0);
				}
			}
		}
		
		//send a packet if one is available
		if(m_json_packet_queue.Count > 0)
		{
			var callback = new Action<object>(on_response_from_send_packet_to_server);
			var call = new GCMetricsServerCall(m_json_packet_queue.Last.Value.ID)
			{
				m_call_finished = callback
			};

			call.send_data_to_server(m_json_packet_queue.Last.Value.Json, m_advertiser_id);
			m_is_sending_to_server = true;
		}
	}

	private void on_response_from_send_packet_to_server(object returned_object)
	{
		m_is_sending_to_server = false;

		GCMetricsServerCall response = returned_object as GCMetricsServerCall;
		if(response == null)
		{
			return;
		}

		//some kind of success
		if(response.Status != GCMetricsServerCall.StatusCode.FailRetry)
		{
			// if the server says there's something wrong with the data you sent, then forget about this packet
			remove_by_id(response.PacketID, m_json_packet_queue);

			long packet_id = response.PacketID;
			int index = m_packet_ids_on_disk.FindIndex((id)=>{return (id == packet_id);});
			if(index >= 0)
			{
				//remove from record keeping.
				m_packet_ids_on_disk.RemoveAt(index);
				//delete the file
				try
				{
					string name = packet_id.ToString();
					File.Delete(SaveDirectory + name);
				}
				catch (Exception e)
				{
				}
			}
		}
	}

	private static IdJsonPair? remove_by_id(long id, LinkedList<IdJsonPair> linked_list)
	{
		//search for the id from the end of
		for(LinkedListNode<IdJsonPair> node = linked_list.Last; node!=null; node=node.Previous)
		{
			if(node.Value.ID == id)
			{
				linked_list.Remove(node);
				return node.Value;
			}
		}
		return null;
	}
#endregion

	[System.Diagnostics.Conditional("DEBUG")]
	public static void delete_cached_files()
	{
		try
		{
			DirectoryInfo save_dir = new DirectoryInfo(SaveDirectory);
			
			foreach(var file_info in save_dir.GetFiles())
			{
				file_info.Delete();
			}
			
			foreach(var dir_info in save_dir.GetDirectories())
			{
				dir_info.Delete(true);
			}
		}
		catch(Exception e)
		{
			Debug.LogError(string.Format("{0}: error deleting cached files in '{1}': {2}", ADAPTER_NAME, SaveDirectory, e));
		}
	}
}
