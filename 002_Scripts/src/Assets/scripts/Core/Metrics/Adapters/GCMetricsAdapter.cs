using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Uses GCMetrics to track metric event data. Events are saved to device cache and
/// periodically sent to GCMetrics server. The server communication is rate limited in
/// order to save bandwidth.
/// </summary>
public class GCMetricsAdapter : MetricsAdapterBase
{
	[System.Diagnostics.DebuggerDisplayAttribute("ID = {ID}")]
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
	
	public bool Initialized
	{
		get { return m_initialized; }
		private set { m_initialized = value; }
	}
	
	public const string ADAPTER_NAME = "GCMetricsAdapter";
	
	private const int GCMETRICS_DATA_VERSION = 1; // Hard-coded into GCMetrics; revise headers there before incrementing.
	private const int MAX_EVENT_BUFFER_CAPACITY = 10;
	private const int MAX_PACKET_QUEUE_CAPACITY = 50;
	private const int MAX_PACKETS_ON_DISK = 500;
	
	private const float NETWORK_CONNECTION_POLL_SECS = 10.0f;
	private const float EVENT_BUFFER_POLL_SECS = 80.0f;
	private const float PACKET_QUEUE_POLL_SECS = 1.0f;
	private const float DEBUG_TIME_THRESHOLD = 0.033333335f; // 2 frames at 60 fps.
	
	private readonly YieldInstruction NETWORK_CONNECTION_POLL_YIELD = new WaitForSeconds(NETWORK_CONNECTION_POLL_SECS);
	private readonly YieldInstruction EVENT_BUFFER_POLL_YIELD = new WaitForSeconds(EVENT_BUFFER_POLL_SECS);
	private readonly YieldInstruction PACKET_QUEUE_POLL_YIELD = new WaitForSeconds(PACKET_QUEUE_POLL_SECS);
	
	private const string EVENT_COUNTER_SAVE_KEY = "gcmetrics.eventcounter";
	private const string FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY = "gcmetrics.firstrunversion";
	private const string SESSION_NUM_KEY = "session_num";
	private const string USER_ID_KEY = "user_id";
	
	private static object s_coroutine_object = new object();
	
	private long m_event_counter;
	
	private Dictionary<string, object> m_json_packet_header = new Dictionary<string, object>();
	private Dictionary<string, object> m_reusable_event_json_object = new Dictionary<string, object>();
	private StringBuilder m_full_event_name_builder = new StringBuilder();
	private List<IdJsonPair> m_metric_event_buffer = new List<IdJsonPair>();
	private LinkedList<IdJsonPair> m_json_packet_queue = new LinkedList<IdJsonPair>();
	private List<long> m_packet_ids_on_disk = new List<long>();
	private bool m_is_sending_to_server;
	private bool m_is_last_slot_active;
	private bool m_is_active_packet_from_disk;
	private string m_advertiser_id = string.Empty;
	private int m_random_sampling_threshold = 100; // Don't sample by default.
	
	public override string AdapterName { get { return ADAPTER_NAME; } }
	
	private static string s_save_directory = string.Empty;
	public static string SaveDirectory
	{
		get
		{
			if (!string.IsNullOrEmpty(s_save_directory))
			{
				return s_save_directory;
			}

			// First we get the first non-null value and the try to append a couple of paths to it to get a subdirectory.
			// Internal is preferred, since it is less prone to deletion via some service other than the application.
			string internalDir = DeviceUtilities.get_internal_storage_path();
			s_save_directory = !string.IsNullOrEmpty(internalDir) ? internalDir : Application.persistentDataPath;
			s_save_directory += "/gcmetrics/";
			return s_save_directory;
		}
	}
	
	[System.NonSerialized] private bool m_initialized = false;
	
	public override void init(string advertiser_id, bool new_player, bool test_mode)
	{
		if (Initialized)
		{
			return;
		}
		
		load();
		
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
		
		NetworkTime.initialize();
		
		m_json_packet_header["data_version"] = GCMETRICS_DATA_VERSION;
		m_json_packet_header["app_id"] = AppIDs.InternalCrossPromotionID;
		m_json_packet_header["device_id"] = DeviceUtilities.get_vendor_id();
		
		m_json_packet_header[USER_ID_KEY] = string.Empty;
		
		// This one is needed as a failsafe in case players don't use our icon to boot up applications.
		m_json_packet_header[SESSION_NUM_KEY] = SessionManager.get_num_sessions_played();
		
		m_advertiser_id = advertiser_id;
		
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "event_buffer_poll_coroutine", event_buffer_poll_coroutine());
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "packet_queue_poll_coroutine", packet_queue_poll_coroutine());
		
		Initialized = true;
		
		send_device_info();
		debug_log(
			"Client ID: ", m_json_packet_header["app_id"],
			"\nAdvertiser ID: ", advertiser_id,
			"\nDevice UUID: ", m_json_packet_header["device_id"],
			"\nGCMetrics Session #: ", m_json_packet_header[SESSION_NUM_KEY]
		);
	}
	
	private void load()
	{
		string loaded = PlayerPrefs.GetString(EVENT_COUNTER_SAVE_KEY, string.Empty);
		long event_counter;
		if (long.TryParse(loaded, out event_counter))
		{
			m_event_counter = event_counter;
		}
		else
		{
			m_event_counter = 0;
		}
		
		get_directory_listing();
	}
	
	private void get_directory_listing()
	{
		string directory_path = SaveDirectory;
		
		if (!System.IO.Directory.Exists(directory_path))
		{
			return;
		}
		
		try
		{
			IEnumerable<string> file_names = System.IO.Directory.GetFiles(directory_path)
				.Select(path => System.IO.Path.GetFileName(path));
			foreach (string file_name in file_names)
			{
				long id;
				if (long.TryParse(file_name, out id))
				{
					m_packet_ids_on_disk.Add(id);
				}
			}
			
			m_packet_ids_on_disk.Sort();
			debug_log(m_packet_ids_on_disk.Count, " files found on disk: [", get_files_on_disk(", "), "]");
		}
		catch (System.Exception)
		{
		}
	}
	
	private string get_files_on_disk(string separator = "\n")
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		m_packet_ids_on_disk.ForEach((long id) =>
		{
			sb.Append(id).Append(separator);
		});
		
		if (sb.Length >= separator.Length)
		{
			sb.Length -= separator.Length;
		}
		return sb.ToString();
	}
	
	private void save()
	{
		if (!Initialized)
		{
			return;
		}
		
		PlayerPrefs.SetString(EVENT_COUNTER_SAVE_KEY, m_event_counter.ToString("D"));
	}
	
	private void send_device_info()
	{
		if (!PlayerPrefs.HasKey(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY))
		{
			PlayerPrefs.SetFloat(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY, AppInfo.Instance.Version);
			PlayerPrefs.Save();
		}
		
		Dictionary<string, string> key_values = new Dictionary<string, string>()
		{
			{ "DeviceModel", SystemInfo.deviceModel },
			{ "OSVersion", get_os_version() },
			{ "Platform", Platforms.platform.ToString() },
			{ "AdvertiserID", m_advertiser_id },
			{ "ScreenWidth", Screen.width.ToString() },
			{ "ScreenHeight", Screen.height.ToString() },
			{ "CurrentVersion", AppInfo.Instance.Version.ToString() },
			{ "FirstRunVersion", PlayerPrefs.GetFloat(FIRST_RUN_VERSION_ATTRIBUTE_SAVE_KEY).ToString() }
		};
		
		track_event(new MetricEventData("DeviceInfo", key_values));
	}
	
	private string get_os_version()
	{
		string operating_system = SystemInfo.operatingSystem;
		
		// By doing this with [sys].info, we ignore the """extra""" bits of data such as " NMF26F release-keys" for an Android build.
		if (string.IsNullOrEmpty(operating_system))
		{
			return string.Empty;
		}
		
		string[] split_string = operating_system.Split(null); // Split at whitespace.
		if (split_string.Length <= 1)
		{
			return operating_system;
		}
		
		// The expected results are:
		// "iPhone OS 7.0.4"
		// "GooglePlayAmazon 2.3.5"
		// "GooglePlayGalaxy 4.0.3"
		// "GooglePlay 4.2.1"
		if (Platforms.platform == Platform.Android)
		{
			return split_string[split_string.Length <= 2 ? split_string.Length - 1 : 2];
		}
		
		if (Platforms.IsiOS)
		{
			return split_string[split_string.Length - 1];
		}
		
		return operating_system;
	}
	
	private void on_application_quit_listener()
	{
		if (!Initialized)
		{
			return;
		}
		
		flush_event_buffer_to_memory_queue();
		
		flush_memory_queue_to_disk();
	}
	
	private void on_application_pause_listener(bool end_session)
	{
		if (!Initialized)
		{
			return;
		}
		
		flush_event_buffer_to_memory_queue();
		
		flush_memory_queue_to_disk();
	}
	
	private void on_network_connected_listener(bool is_connected)
	{
	}

	public override void set_user_id(string user_id)
	{
		m_json_packet_header[USER_ID_KEY] = user_id;
		
		flush_event_buffer_to_memory_queue();
	}

	public override void set_random_sampling_threshold(int threshold)
	{
		m_random_sampling_threshold = threshold;
	}
	
	/// <summary>
	/// Track an event with GCMetrics server.
	/// </summary>
	public override void track_event(MetricEventData event_data)
	{
		if (Application.isEditor)
		{
			return;
		}
		
		if (!can_send_event())
		{
			return;
		}
		
		debug_log("track_event(): ", event_data);
		
		float operation_start = Time.unscaledTime;
		
		// Convert metric event data to a valid JSON string.
		build_event_json_object(event_data);
		string event_json_string = m_reusable_event_json_object.to_json();
		debug_log(event_json_string);
		
		// Add JSON event data to buffer.
		m_metric_event_buffer.Add(new IdJsonPair(m_event_counter, event_json_string));
		++m_event_counter;

		// Evenly space out sending of metrics to GCMetrics server - check in on each metric call.
		if (m_metric_event_buffer.Count >= MAX_EVENT_BUFFER_CAPACITY)
		{
			flush_event_buffer_to_memory_queue();
		}
		
		end_profile(operation_start, DEBUG_TIME_THRESHOLD, "track_event", "TrackEvent");
	}

	public override bool can_send_event()
	{
		return Singleton<Metrics>.Instance.RandomSamplingThreshold <= m_random_sampling_threshold;
	}

	private void build_event_json_object(MetricEventData event_data)
	{
		m_reusable_event_json_object.Clear();
		
		m_reusable_event_json_object["timestamp"] = DateTimeUtilities.get_milliseconds_since_epoch();
		
		// For later calculation. Server will check for login date and timezone.
		if (!NetworkTime.IsLoginDateSet)
		{
			m_reusable_event_json_object["network_time_delta"] = string.Empty;
		}
		else
		{
			System.TimeSpan time_diff = NetworkTime.ProjectedDate - System.DateTime.UtcNow;
			m_reusable_event_json_object["network_time_delta"] = (long)time_diff.TotalSeconds;
			debug_log("json_object[\"network_time_delta\"]: ", m_reusable_event_json_object["network_time_delta"]);
		}
		m_reusable_event_json_object["timezone"] = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).TotalSeconds;
		
		m_reusable_event_json_object["id"] = m_event_counter;
		
		process_event_name(event_data);
		process_event_value(event_data);
		process_global_and_additional_data(event_data);
	}

	private void process_event_name(MetricEventData event_data)
	{
		m_full_event_name_builder.Length = 0;

		if (!string.IsNullOrEmpty(event_data.PrimaryType))
		{
			m_full_event_name_builder.Append(event_data.PrimaryType);
			m_full_event_name_builder.Append(":");
			
			if (!string.IsNullOrEmpty(event_data.SecondaryType))
			{
				m_full_event_name_builder.Append(event_data.SecondaryType);
				m_full_event_name_builder.Append(":");
				
				if (!string.IsNullOrEmpty(event_data.TertiaryType))
				{
					m_full_event_name_builder.Append(event_data.TertiaryType);
					m_full_event_name_builder.Append(":");
				}
			}
		}

		m_full_event_name_builder.Append(event_data.EventName);

		string event_name = m_full_event_name_builder.ToString();
		#if DEBUG
		validate_string_length("name", event_name, 80);
		#endif //DEBUG

		m_reusable_event_json_object["name"] = event_name;
	}

	private void process_event_value(MetricEventData event_data)
	{
		if (!event_data.HasEventValue)
		{
			return;
		}

		string event_value = event_data.ValueToString;
		#if DEBUG
		validate_string_length("event_value", event_value, 256);
		#endif //DEBUG

		m_reusable_event_json_object["event_value"] = event_value;
	}

	private void process_global_and_additional_data(MetricEventData event_data)
	{
		// Add event-specific data.
		if (event_data.AdditionalData != null && event_data.AdditionalData.Count > 0)
		{
			#if DEBUG
			foreach (KeyValuePair<string, string> pair in event_data.AdditionalData)
			{
				validate_string_length(pair.Key, pair.Value, 256);
			}
			#endif //DEBUG

			m_reusable_event_json_object["event_data"] = event_data.AdditionalData;

			// We explicitly output this on this branch since we don't want to waste too much space on the packets.
			debug_log("additional data count > 0: ", event_data.AdditionalData.to_json());
		}

		// Add global data.
		if (Singleton<Metrics>.Instance.GlobalEventData.Count > 0)
		{
			m_reusable_event_json_object["global_data"] = Singleton<Metrics>.Instance.GlobalEventDataJsonString;
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	private static void validate_string_length(string key, string value, int limit)
	{
		int length = System.Text.Encoding.UTF8.GetByteCount(value);
		if (length > limit)
		{
			debug_error("Bad ", key, " in event data: ", value, " on key '", key, "' is too long (", length, " bytes) and we can't quite send it like that...");
		}
	}

	private void flush_event_buffer_to_memory_queue()
	{
		save();
		
		if (m_metric_event_buffer.Count <= 0)
		{
			return;
		}
		
		long id = m_metric_event_buffer.Last().ID;
		string json = build_json_packet_from_event_buffer();
		
		add_to_json_packet_queue(new IdJsonPair(id, json));
		m_metric_event_buffer.Clear();
	}
	
	private void flush_memory_queue_to_disk()
	{
		if (m_json_packet_queue.Count > 0)
		{
			LinkedListNode<IdJsonPair> node = m_json_packet_queue.Last;

			if (m_is_last_slot_active)
			{
				node = node.Previous;
			}
			
			while (node != null)
			{
				LinkedListNode<IdJsonPair> previous = node.Previous;
				write_json_packet_to_disk(node.Value);
				m_json_packet_queue.Remove(node);
				node = previous;
			}
		}
	}
	
	private void add_to_json_packet_queue(IdJsonPair packet)
	{
		if (m_json_packet_queue.Count >= MAX_PACKET_QUEUE_CAPACITY)
		{
			LinkedListNode<IdJsonPair> node = m_json_packet_queue.Last;
			if (m_is_last_slot_active)
			{
				node = node.Previous;
			}
			
			if (node != null)
			{
				write_json_packet_to_disk(node.Value);
				m_json_packet_queue.Remove(node);
			}
		}
		
		m_json_packet_queue.AddFirst(packet);
	}
	
	private void write_json_packet_to_disk(IdJsonPair packet)
	{
		// Delete packets first as needed.
		int num_packets_to_delete = m_packet_ids_on_disk.Count - MAX_PACKETS_ON_DISK - 1;
		for (int i = 0; i < num_packets_to_delete; i++)
		{
			float operation_start = Time.unscaledTime;
			try
			{
				string file_name = m_packet_ids_on_disk[0].ToString();
				System.IO.File.Delete(SaveDirectory + file_name);
				end_profile(operation_start, DEBUG_TIME_THRESHOLD, "write_json_packet_to_disk", "DeleteFromDisk");
			}
			catch (System.Exception)
			{
				end_profile(operation_start, DEBUG_TIME_THRESHOLD, "write_json_packet_to_disk", "DeleteFromDiskException");
			}
			
			m_packet_ids_on_disk.RemoveAt(0);
		}
		
		float packet_id_operation_start = Time.unscaledTime;
		// Write packet to disk.
		try
		{
			if (!System.IO.Directory.Exists(SaveDirectory))
			{
				System.IO.Directory.CreateDirectory(SaveDirectory);
			}
			
			string file_name = SaveDirectory + packet.ID.ToString();
			System.IO.File.WriteAllText(file_name, packet.Json);
			m_packet_ids_on_disk.Add(packet.ID);
			end_profile(packet_id_operation_start, DEBUG_TIME_THRESHOLD, "write_json_packet_to_disk", "WriteToDisk");
		}
		catch (System.Exception)
		{
			end_profile(packet_id_operation_start, DEBUG_TIME_THRESHOLD, "write_json_packet_to_disk", "WriteToDiskException");
		}
	}
	
	private string build_json_packet_from_event_buffer()
	{
		// Build the header first.
		m_json_packet_header[SESSION_NUM_KEY] = SessionManager.get_num_sessions_played();
		m_json_packet_header["packet_id"] = m_metric_event_buffer.Last().ID;
		
		StringBuilder packet_builder = new StringBuilder();

		packet_builder.Append("{");
		insert_json_key("header", packet_builder);
		packet_builder.Append(m_json_packet_header.to_json());
		packet_builder.Append(",");
		
		insert_json_key("events_block", packet_builder);
		packet_builder.Append("[");
		for (int i = 0; i < m_metric_event_buffer.Count; i++)
		{
			if (i > 0)
			{
				packet_builder.Append(",");
			}
			
			packet_builder.Append(m_metric_event_buffer[i].Json);
		}
		
		packet_builder.Append("]}");
		
		return packet_builder.ToString();
	}
	
	private static void insert_json_key(string str, StringBuilder sb)
	{
		sb.Append("\"").Append(str).Append("\":");
	}
	private IEnumerator event_buffer_poll_coroutine()
	{
		while (true)
		{
			yield return EVENT_BUFFER_POLL_YIELD;
			
			flush_event_buffer_to_memory_queue();
		}
	}
	
	private IEnumerator packet_queue_poll_coroutine()
	{
		while (true)
		{
			if (!NetworkStateManager.isConnected)
			{
				yield return NETWORK_CONNECTION_POLL_YIELD;
				
				continue;
			}
			
			send_packet_to_server();
			
			yield return PACKET_QUEUE_POLL_YIELD;
		}
	}
	
	#region Sending Packets to Server
	private void send_packet_to_server()
	{
		if (m_is_sending_to_server)
		{
			return;
		}
		
		if (!NetworkStateManager.isConnected)
		{
			return;
		}
		
		if (m_packet_ids_on_disk.Count > 0)
		{
			// We should never be sending a packet from disk while another is in the queue.
			bool is_packet_in_queue = false;
			if (m_json_packet_queue.Count > 0)
			{
				if (m_packet_ids_on_disk.Contains(m_json_packet_queue.Last.Value.ID))
				{
					is_packet_in_queue = true;
				}
			}
			
			// Take one packet from disk if we haven't already done so in previous iterations.
			if (!is_packet_in_queue)
			{
				float operation_start = Time.unscaledTime;
				try
				{
					long id = m_packet_ids_on_disk[0];
					
					// Just read it out.
					string json = System.IO.File.ReadAllText(SaveDirectory + id.ToString());
					
					m_json_packet_queue.AddLast(new IdJsonPair(id, json));
					m_is_active_packet_from_disk = true;
					end_profile(operation_start, DEBUG_TIME_THRESHOLD, "send_packet_to_server", "ReadFromDisk");
				}
				catch (System.Exception)
				{
					// In all cases (most likely a corruption, but also the case that for some reason the file does not exist), since we're taking the file with the lowest ID first, we know it's a completely failed call.
					// Hence we can discard it.
					m_packet_ids_on_disk.RemoveAt(0);
					end_profile(operation_start, DEBUG_TIME_THRESHOLD, "send_packet_to_server", "ReadFromDiskException");
				}
			}
		}
		
		if (m_json_packet_queue.Count > 0)
		{
			GCMetricsServerCall call = new GCMetricsServerCall(m_json_packet_queue.Last.Value.ID);
			call.m_call_finished = on_response_from_send_packet_to_server;
			call.send_data_to_server(m_json_packet_queue.Last.Value.Json, m_is_active_packet_from_disk);
			m_is_sending_to_server = true;
			m_is_last_slot_active = true;
		}
	}
	
	private void on_response_from_send_packet_to_server(object returned_object)
	{
		m_is_sending_to_server = false;

		GCMetricsServerCall call = returned_object as GCMetricsServerCall;
		if (call == null)
		{
			m_is_active_packet_from_disk = false;
			return;
		}
		
		if (call.Status != GCMetricsServerCall.StatusCode.FailRetry)
		{
			remove_by_id(call.PacketID, m_json_packet_queue);
			
			m_is_last_slot_active = false;
			m_is_active_packet_from_disk = false;
			
			// Remove from disk if needed.
			long packet_id = call.PacketID;
			int file_index = m_packet_ids_on_disk.FindIndex((long id) =>
			{
				return id == packet_id;
			});
			
			if (file_index >= 0)
			{
				m_packet_ids_on_disk.RemoveAt(file_index);
				float operation_start = Time.unscaledTime;
				try
				{
					string packet_file = SaveDirectory + packet_id.ToString();
					System.IO.File.Delete(packet_file);
					end_profile(operation_start, DEBUG_TIME_THRESHOLD, "on_response_from_send_packet_to_server", "DeleteFromDisk");
				}
				catch (System.Exception)
				{
					end_profile(operation_start, DEBUG_TIME_THRESHOLD, "on_response_from_send_packet_to_server", "DeleteFromDiskException");
				}
			}
		}
	}
	
	private static System.Nullable<IdJsonPair> remove_by_id(long id, LinkedList<IdJsonPair> linked_list)
	{
		// We iterate from the back because the data should always be closer to the tail.
		for (LinkedListNode<IdJsonPair> node = linked_list.Last; node != null; node = node.Previous)
		{
			if (node.Value.ID == id)
			{
				linked_list.Remove(node);
				return node.Value;
			}
		}
		
		return null;
	}
	#endregion // Sending packets to server
	
	private void end_profile(float start_time, float threshold, string function_name, string event_name)
	{
		float time_diff = Time.unscaledTime - start_time;
		
		if (time_diff > threshold)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{ "Module", "GCMetrics" },
				{ "Type", "TimeProfiling" },
				{ "Name", event_name }
			};
			
			Metrics.track_event(new MetricEventData("Debug", "CyleBex", parameters, time_diff), MetricsLevel.Debug);
		}
	}
	
	/// <summary>
	/// Deletes the Metrics cache folder, used for testing purposes.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public static void delete_cached_files()
	{
		debug_log("delete_cached_files(...)");
		
		try
		{
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(SaveDirectory);
			
			foreach (System.IO.FileInfo file in di.GetFiles())
			{
				debug_log("Deleting file: ", file.Name, "...");
				file.Delete();
			}
			
			foreach (System.IO.DirectoryInfo subDirectory in di.GetDirectories())
			{
				debug_log("Deleting directory: ", subDirectory.Name, "...");
				subDirectory.Delete(true);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError(string.Format("{0}: error deleting cached files in '{1}': {2}", ADAPTER_NAME, SaveDirectory, e));
		}
	}
}
