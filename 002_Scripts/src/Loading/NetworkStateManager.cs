using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// NetworkStateManager allows getting the network connected state, and NTP date/time
/// </summary>
/// <remarks>
/// The network connect state update function is set to run at an interval automatically, so Start() does not need to be called manually
/// </remarks>
public class NetworkStateManager : MonoBehaviour
{
	/// <summary>
	/// Per-attempt state passed as AsyncState through the connect, send, receive and timeout
	/// callbacks. Flag stays 0 until a receive or the timeout claims it through Interlocked, and
	/// only the one that claims it goes on.
	/// </summary>
	public class NetworkObject
	{
		public Socket   Socket;
		public Byte[]   Data;
		public Int32    Flag;
		public Boolean  IsConnectTest;
	}

	// Constants
	private   const String   MANAGER_OBJECT_NAME = "NetworkStateManager";

	private   const Single   DNS_QUERY_POLL_SECS                    =    600f;	// poll every 10 minutes, or on resume
	private   const Single   DNS_QUERY_UNINITIALIZED_POLL_SECS      =     10f;	// if the DNS query hasn't succeeded yet, re-poll every 10 sec
	private   const Single   CONNECTION_TEST_POLL_SECS              =     10f;	// poll every 10 sec, or on resume
	private   const Single   CONNECTION_TEST_UNINITIALIZED_POLL_SECS =     1f;	// if the DNS query hasn't succeeded yet, re-poll every second
	private   const Single   NTP_DATA_POLL_SECS                     =      0.5f;

	/// <summary>
	/// Milliseconds, used only as the timer's due time while waiting for a reply; connect and send
	/// have no timeout here.
	/// </summary>
	private   const Int32    TIMEOUT                      = 3000;
	private   const Int32    NTP_MESSAGE_SIZE             = 48;
	private   const Int32    SOCKET_BUFFER_SIZE           = 1024;
	private   const Int32    UDP_PORT_NUMBER              = 123;
	private   const Int32    FLAG_RECEIVED                = 1;
	private   const Int32    FLAG_TIMEOUT                 = 2;
	private   const Byte     SERVER_OFFSET                = 40;

	private static readonly String[] NTP_SERVERS =
	{
		"2.pool.ntp.org",
		"pool.ntp.org",
		"0.pool.ntp.org",
		"1.pool.ntp.org",
		"3.pool.ntp.org"
	};

	// the time server that the names above stand for: the COIN_DOZER_TIME_SERVER setting (default: this machine)
	private const String TIME_SERVER_SETTING = "COIN_DOZER_TIME_SERVER";
	private const String DEFAULT_TIME_SERVER = "127.0.0.1";

	/// <summary>
	/// Cached once so the coroutines don't allocate a new WaitForSeconds on every loop; one
	/// instance can be yielded by several coroutines.
	/// </summary>
	private static readonly YieldInstruction DNS_QUERY_POLL_YIELD                      = new WaitForSeconds(DNS_QUERY_POLL_SECS);
	private static readonly YieldInstruction DNS_QUERY_UNINITIALIZED_POLL_YIELD        = new WaitForSeconds(DNS_QUERY_UNINITIALIZED_POLL_SECS);
	private static readonly YieldInstruction CONNECTION_TEST_POLL_YIELD                = new WaitForSeconds(CONNECTION_TEST_POLL_SECS);
	private static readonly YieldInstruction CONNECTION_TEST_UNINITIALIZED_POLL_YIELD  = new WaitForSeconds(CONNECTION_TEST_UNINITIALIZED_POLL_SECS);
	private static readonly YieldInstruction NTP_DATA_POLL_YIELD                       = new WaitForSeconds(NTP_DATA_POLL_SECS);

	/// <summary>
	/// These statics are written from DNS and socket callbacks off the main thread as well as from
	/// the main thread; only the address dictionary is guarded by a lock.
	/// </summary>
	private static NetworkStateManager  s_instance              = null;
	private static System.Threading.Timer s_timer                 = null;
	private static Byte[]               s_ntp_data              = null;
	private static DateTime             s_network_date          = new DateTime();
	private static String               s_current_ntp_hostname  = String.Empty;
	private static Int32                s_current_ntp_hostname_index = 0;
	private static Int32                s_current_ip_address_index  = 0;
	private static Int32                s_failures              = 0;
	private static Boolean              s_connection_test_in_progress = false;
	private static Boolean              s_dns_query_in_progress = false;
	private static Boolean              s_currently_connected   = false;
	private static Boolean              s_previously_connected  = false;
	private static Boolean              s_ever_queried_dns_successfully = false;

	/// <summary>
	/// The dictionary uses the hostname as the key, and the value is a list of addresses
	/// </summary>
	private static object                               s_address_mapping_lock_object = new object();
	/// <summary>
	/// An entry is always created before its lookup starts, so on_dns_query_complete can treat a
	/// missing key as impossible.
	/// </summary>
	private static Dictionary<String, List<IPAddress>>  s_hostname_to_address_mapping = new Dictionary<string, List<IPAddress>>();

	/// <summary>
	/// public static event used to return the date value
	/// </summary>
	public static event Action<DateTime> on_date_set_event = null;

	/// <summary>
	/// The on_connected_event is a way to listen to changes in network connection state
	/// </summary>
	public static event Action<Boolean> OnConnectedEvent
	{
		// Subscribing creates the manager if none exists; unsubscribing reads s_instance directly
		// so it never creates one.
		add		{ Instance.on_connected_event += value; }
		remove	{
			if (s_instance != null)
			{
				s_instance.on_connected_event -= value;
			}
		}
	}

	private Action<Boolean> on_connected_event;

	/// <summary>
	/// Instance auto creates a network state manager if one haven't been already created and set up
	/// </summary>
	private static NetworkStateManager Instance
	{
		// Reuses a manager already in the scene before creating one, and DontDestroyOnLoad keeps
		// its coroutines and subscribers across scene loads.
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<NetworkStateManager>();

				if (s_instance == null)
				{
					GameObject manager_object = new GameObject(MANAGER_OBJECT_NAME);
					s_instance = manager_object.AddComponent<NetworkStateManager>();
				}
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Returns whether there is network access or not
	/// </summary>
	public static Boolean isConnected
	{
		get { return s_currently_connected; }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// A second manager destroys only its component and leaves its GameObject; the first one
		// keeps running.
		if ((s_instance != null) && (s_instance != this)) {
			GameObject.Destroy(this);
			return;
		}

		s_current_ntp_hostname = NTP_SERVERS[0];
		StartCoroutine(continuous_dns_query_coroutine());
		StartCoroutine(continuous_connection_test_coroutine());
		SessionManager.OnApplicationResumeEvent += application_resume_event_listener;
	}

	/// <summary>
	/// Checks to see if we need to trigger an event
	/// </summary>
	private void check_connection_changed()
	{
		// Fires only on a change. s_previously_connected starts false, so the first connected
		// result fires true once and an early false result fires nothing.
		if (!ReferenceEquals(on_connected_event, null) && (s_previously_connected != s_currently_connected))
		{
			on_connected_event(s_currently_connected);
		}
		s_previously_connected = s_currently_connected;
	}

	/// <summary>
	/// Tries one name from NTP_SERVERS per tick, every 10 s until any lookup succeeds and every 10
	/// minutes after. A tick that finds a lookup still running starts nothing but still waits.
	/// </summary>
	private IEnumerator continuous_dns_query_coroutine()
	{
		int hostname_index = 0;

		while (true)
		{
			if (!s_dns_query_in_progress)
			{
				s_dns_query_in_progress = true;
				query_dns_for_ip_addresses(NTP_SERVERS[hostname_index]);
				// With 5 names, index 4 wraps back to 0.
				hostname_index = wrap(hostname_index + 1, 0, NTP_SERVERS.Length - 1);
			}

			if (s_ever_queried_dns_successfully)
			{
				yield return DNS_QUERY_POLL_YIELD;
			}
			else
			{
				yield return DNS_QUERY_UNINITIALIZED_POLL_YIELD;
			}
		}
	}

	private IEnumerator continuous_connection_test_coroutine()
	{
		while (true)
		{
			// No test runs before any address is known, because connect_async would only cycle
			// hostnames.
			if (!s_ever_queried_dns_successfully)
			{
				yield return CONNECTION_TEST_UNINITIALIZED_POLL_YIELD;
				continue;
			}

			if (!s_connection_test_in_progress)
			{
				// Reset so retry gets a full pass over the current hostname's addresses.
				s_failures = 0;
				s_connection_test_in_progress = true;
				connect_async(true);
			}
			yield return CONNECTION_TEST_POLL_YIELD;
			// Checked after the wait, giving the test just started up to 10 s to finish.
			check_connection_changed();
		}
	}

	/// <summary>
	/// Resets on unpause
	/// </summary>
	private void application_resume_event_listener(bool should_start_new_session)
	{
		check_connection_changed();
	}

	public static void stop()
	{
		dispose_timer();
		s_connection_test_in_progress = false;
	}

	/// <summary>
	/// Queries the network date.
	/// </summary>
	public static void query_network_date()
	{
		Debug.Log("NetworkStateManager: Querying date from NTP server...");

		// s_connection_test_in_progress is the one busy flag for tests and date queries alike, so
		// a running connection test also blocks a date query.
		if (!isConnected || s_connection_test_in_progress)
		{
			Debug.Log(String.Format("NetworkStateManager: {0} ", (isConnected)? "Request already in progress!" : "Cannot contact server without network access."));

			// A default DateTime means no date was ever parsed, and listeners then hear nothing.
			if (s_network_date != new DateTime()) {
				Debug.Log(String.Format("NetworkStateManager: Returning last received date of: {0} {1} ", s_network_date.ToLongDateString(), s_network_date.ToLongTimeString()));
				if (!ReferenceEquals(on_date_set_event, null))
				{
					on_date_set_event(s_network_date);
				}
			}

			return;
		}

		// Cleared before sending so poll_data_coroutine waits for this query's reply rather than
		// an older buffer.
		s_ntp_data = null;
		s_failures = 0;
		s_connection_test_in_progress = true;
		connect_async(false);
		Instance.StartCoroutine(poll_data_coroutine());
	}

	private static void query_dns_for_ip_addresses(string hostname)
	{
		lock (s_address_mapping_lock_object)
		{
			if (!s_hostname_to_address_mapping.ContainsKey(hostname))
			{
				s_hostname_to_address_mapping[hostname] = new List<IPAddress>();
			}
		}

		try
		{
			String time_server = Environment.GetEnvironmentVariable(TIME_SERVER_SETTING);
			// The lookup resolves the configured time server; hostname only travels as state and
			// picks the dictionary entry the results go into, so every entry receives that
			// server's addresses.
			Dns.BeginGetHostAddresses(String.IsNullOrEmpty(time_server) ? DEFAULT_TIME_SERVER : time_server, on_dns_query_complete, hostname);
		}
		catch (Exception e)
		{
			Debug.Log("NetworkStateManager: query_dns_for_ip_addresses: Exception encountered: " + e);
			return;
		}
	}

	private static void on_dns_query_complete(IAsyncResult async_result)
	{
		string hostname = async_result.AsyncState as string;
		try
		{
			lock (s_address_mapping_lock_object)
			{
				List<IPAddress> addresses;
				if (!s_hostname_to_address_mapping.TryGetValue(hostname, out addresses))
				{
					Debug.LogError(string.Format("NetworkStateManager: on_dns_query_complete: Dictionary doesn't contain an entry for '{0}', this shouldn't be possible!", hostname));
					// Every exit clears s_dns_query_in_progress; otherwise the DNS coroutine would
					// never start another lookup.
					s_dns_query_in_progress = false;
					return;
				}

				IPAddress[] address_array = Dns.EndGetHostAddresses(async_result);
				// An empty answer keeps the previous addresses for that name and does not count as
				// a success.
				if (address_array.Length == 0)
				{
					Debug.Log(string.Format("NetworkStateManager: on_dns_query_complete: Hostname: {0}, 0 IP addresses returned", hostname));
					s_dns_query_in_progress = false;
					return;
				}

				// The list is replaced only on a non-empty answer. List.Sort is not stable, so
				// addresses of the same family may change order.
				addresses.Clear();
				addresses.AddRange(address_array);
			
				// Sort the addresses so IPv6 addresses will be tried first
				addresses.Sort(delegate(IPAddress x, IPAddress y)
				{
					// If the addresses are the same family, they are equal for the purposes of the sort
					if (x.AddressFamily == y.AddressFamily)
					{
						return 0;
					}

					// If the first is IPv6, the first should go first
					if (x.AddressFamily == AddressFamily.InterNetworkV6)
					{
						return -1;
					}
					
					// If the first is IPv4, it should go second
					return 1;
				});
			}
			// Never set back to false; once true, both coroutines switch to their slow polls.
			s_ever_queried_dns_successfully = true;
		}
		catch (Exception e)
		{
			Debug.Log("NetworkStateManager: on_dns_query_complete: Exception encountered: " + e);
		}
		s_dns_query_in_progress = false;
	}

	/// <summary>
	/// Connects the async.
	/// </summary>
	/// <param name="is_connect_test">Whether or not we're only checking connection status.</param>
	private static void connect_async(Boolean is_connect_test = false)
	{
		// The address is chosen under the lock; all socket work happens outside it.
		IPAddress address = null;

		lock(s_address_mapping_lock_object)
		{
			List<IPAddress> addresses;
			// A missing or unusable entry moves on to the next hostname without counting a
			// failure, and clears the busy flag so a later poll can try again.
			if(!s_hostname_to_address_mapping.TryGetValue(s_current_ntp_hostname, out addresses))
			{
				cycle_to_next_ntp_hostname();
				s_connection_test_in_progress = false;
				return;
			}

			// The index can outrun the list when a later lookup returned fewer addresses.
			if(ReferenceEquals(addresses, null) || addresses.Count == 0 || !addresses.is_index_valid(s_current_ip_address_index))
			{
				cycle_to_next_ntp_hostname();
				s_connection_test_in_progress = false;
				return;
			}

			address = addresses[s_current_ip_address_index];
		}
		
		try
		{
			NetworkObject    connect  = new NetworkObject();
			connect.IsConnectTest     = is_connect_test;
			connect.Data              = new Byte[NTP_MESSAGE_SIZE];

			// address can be either IPv6 or IPv4
			if (address.AddressFamily != AddressFamily.InterNetworkV6
				&& address.AddressFamily != AddressFamily.InterNetwork)
			{
				Debug.LogError(String.Format("NetworkStateManager: IP address is neither IPv6 nor IPv4 - this shouldn't be possible! Hostname {0}, Address: {1}, AddressFamily: {2}", s_current_ntp_hostname, address, address.AddressFamily));
				// Treated like a socket error: counted, then the next address is tried.
				on_failure();
				retry();
				return;
			}

			// For UDP, connecting sends nothing and only fixes the remote endpoint, so success
			// shows a local route rather than a reply from the server.
			connect.Socket  = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			connect.Socket.SendBufferSize = SOCKET_BUFFER_SIZE;
			connect.Socket.BeginConnect(address, UDP_PORT_NUMBER, on_connect_complete, connect);
		}
		catch (Exception ex)
		{
			on_socket_exception(ex);
		}
	}

	/// <summary>
	/// Onconnects the complete.
	/// </summary>
	/// <param name="async_result">Async_result.</param>
	private static void on_connect_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject connect     = async_result.AsyncState as NetworkObject;
			connect.Socket.ReceiveBufferSize = SOCKET_BUFFER_SIZE;
			connect.Socket.EndConnect(async_result);

			// if we've gotten this far we're succesfully connected (at least local if not to the outside of the network)
			s_currently_connected = connect.Socket.Connected;

			// if we're just verifying the connection then we're done and can bail now
			if (connect.IsConnectTest)
			{
				// The test ends here; stop clears the busy flag and any pending timer.
				close_socket(connect);
				stop();
				return;
			}

			Byte[] data = new byte[NTP_MESSAGE_SIZE];
			data[0] = 0x1B;

			// Only the first byte of the 48-byte request is set; the reply is read into
			// connect.Data.
			connect.Socket.BeginSend(data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, on_send_complete, connect);
		}
		catch (Exception ex)
		{
			on_socket_exception(ex);
		}
	}

	/// <summary>
	/// Onsends the complete.
	/// </summary>
	/// <param name="async_result">Async_result.</param>
	private static void on_send_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject connect     = async_result.AsyncState as NetworkObject;
			async_result              = connect.Socket.BeginReceive(connect.Data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, on_receive_complete, connect);

			// The timer is armed only when the receive did not finish at once. A period of -1
			// makes it fire once after 3000 ms, and any earlier timer is disposed first so only
			// one is pending.
			if (!async_result.IsCompleted) {
				dispose_timer();
				s_timer = new System.Threading.Timer(on_timeout, connect, TIMEOUT, -1);
			}
		}
		catch (Exception ex)
		{
			on_socket_exception(ex);
		}
	}

	/// <summary>
	/// The connection completion
	/// </summary>
	/// <param name="async_result">Async result.</param>
	private static void on_receive_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject connect   = async_result.AsyncState as NetworkObject;

			// Receive and timeout race; whichever moves Flag from 0 first handles the outcome and
			// the other returns.
			if (Interlocked.CompareExchange(ref connect.Flag, FLAG_RECEIVED, 0) != 0)
			{
				return;
			}

			int numRead = connect.Socket.EndReceive(async_result);
			// A short read releases the flag so the next receive or the timer can claim it, and
			// the next receive fills in after the bytes already read: 20 bytes read asks for 28
			// more at offset 20.
			if (numRead < NTP_MESSAGE_SIZE)
			{
				// we didn't read everything we were looking for
				Interlocked.Exchange(ref connect.Flag, 0);
				connect.Socket.BeginReceive(connect.Data, numRead, (NTP_MESSAGE_SIZE - numRead), SocketFlags.None, on_receive_complete, connect);
			}
			else
			{
				// we read everything we were looking for, parse it for our time
				s_ntp_data               = connect.Data;
				// Published before the socket closes; poll_data_coroutine picks it up on the main
				// thread.
				connect.Socket.Shutdown(SocketShutdown.Both);
				connect.Socket.Close();

				stop();
			}
		}
		catch (Exception ex)
		{
			on_socket_exception(ex);
		}
	}

	private static void on_socket_exception(Exception e)
	{
		on_failure();

		var p_ex = e as SocketException;
		// An unreachable network ends the attempt and marks the state disconnected without trying
		// the other addresses.
		if(!ReferenceEquals(p_ex, null) && p_ex.SocketErrorCode == SocketError.NetworkUnreachable)
		{
			Debug.Log("NetworkStateManager: Network is unreachable");
			s_currently_connected = false;
			stop();
			return;
		}
		
		Debug.Log ("NetworkStateManager: on_socket_exception: " + e.ToString ());
		retry();
	}

	private static void retry()
	{
		// Stays 0 when the hostname has no entry, which moves straight on to the next hostname.
		int numAttempts = 0;
		
		lock(s_address_mapping_lock_object)
		{
			List<IPAddress> addresses;
			if(s_hostname_to_address_mapping.TryGetValue(s_current_ntp_hostname, out addresses))
			{
				numAttempts = addresses.Count;
			}
		}

		// Each failure advances to the next address until failures reach the address count. With 3
		// addresses, failures 1 and 2 retry and the third moves to the next hostname.
		if(s_failures < numAttempts)
		{
			s_current_ip_address_index = wrap(s_current_ip_address_index + 1, 0, numAttempts - 1);
			connect_async();
		}
		else
		{
			cycle_to_next_ntp_hostname();
			stop();
		}
	}

	private static void cycle_to_next_ntp_hostname()
	{
		// Wraps to the first name after the last; the address index and failure count restart for
		// the new name.
		s_current_ntp_hostname_index = wrap(s_current_ntp_hostname_index + 1, 0, NTP_SERVERS.Length - 1);
		s_current_ntp_hostname = NTP_SERVERS[s_current_ntp_hostname_index];
		s_current_ip_address_index = 0;
		s_failures = 0;
	}

	/// <summary>
	/// Ons the timeout.
	/// </summary>
	/// <param name="obj">Object.</param>
	private static void on_timeout(object obj)
	{
		NetworkObject connect = obj as NetworkObject;
		// Does nothing when a receive has already claimed the flag.
		if (Interlocked.CompareExchange(ref connect.Flag, FLAG_TIMEOUT, 0) != 0) {
			return;
		}

		dispose_timer();
		on_failure(connect);
		stop();
	}

	/// <summary>
	/// Ons the failure.
	/// </summary>
	/// <param name="network_object">Network object.</param>
	private static void on_failure(NetworkObject network_object = null)
	{
		// close_socket ignores null, so on_failure() with no argument only counts the failure.
		s_failures++;
		close_socket(network_object);
	}

	private static void close_socket(NetworkObject network_object)
	{
		if (network_object == null || network_object.Socket == null) {
			return;
		}

		try
		{
			// Shutdown only on a connected socket; errors while closing are logged, not rethrown.
			if (network_object.Socket.Connected)
			{
				network_object.Socket.Shutdown(SocketShutdown.Both);
			}
			network_object.Socket.Close();
		}
		catch (Exception ex)
		{
			Debug.Log("NetworkStateManager: close_socket: " + ex.ToString());
		}
	}

	/// <summary>
	/// Disposes the timer.
	/// </summary>
	private static void dispose_timer()
	{
		if (s_timer != null) {
			s_timer.Dispose();
			s_timer = null;
		}
	}

	/// <summary>
	/// Polls for if we have received the date from the ntp host
	/// </summary>
	/// <returns>The data coroutine.</returns>
	private static IEnumerator poll_data_coroutine()
	{
		// Polled every 0.5 s from a coroutine, so on_date_set_event is raised on the main thread.
		while (s_ntp_data == null)
		{
			yield return NTP_DATA_POLL_YIELD;
		}
		parse_ntp_data();

		// return date to listeners
		if (!ReferenceEquals(on_date_set_event, null))
		{
			on_date_set_event(s_network_date);
		}
	}

	/// <summary>
	/// Parses the data from the ntp server and sets the date
	/// </summary>
	private static void parse_ntp_data()
	{
		// check to make sure we got something
		bool empty = true;
		// An all-zero reply is treated as no answer and no date is set.
		for (int nLoop = 0; nLoop < NTP_MESSAGE_SIZE; ++nLoop)
		{
			if (s_ntp_data[nLoop] != 0)
			{
				empty = false;
				break;
			}
		}
		if (empty)
		{
			Debug.Log("NetworkStateManager: s_ntp_data is empty!");
			return;
		}

		// convert our network date to a very, very long number of milliseconds
		ulong intPart                              = (ulong)s_ntp_data[SERVER_OFFSET]     << 24 | (ulong)s_ntp_data[SERVER_OFFSET + 1] << 16 | (ulong)s_ntp_data[SERVER_OFFSET + 2] << 8 | s_ntp_data[SERVER_OFFSET + 3];
		// Bytes 40 to 47 are read big-endian as 32-bit seconds and a 32-bit fraction counted from
		// 1900-01-01 UTC.
		ulong fractPart                            = (ulong)s_ntp_data[SERVER_OFFSET + 4] << 24 | (ulong)s_ntp_data[SERVER_OFFSET + 5] << 16 | (ulong)s_ntp_data[SERVER_OFFSET + 6] << 8 | s_ntp_data[SERVER_OFFSET + 7];
		// The fraction becomes milliseconds as fraction * 1000 / 2^32. Seconds 1 and fraction
		// 0x40000000 give 1000 + 250 = 1250 ms. Both parts are below 2^32, so the products fit in
		// a ulong.
		ulong milliseconds                         = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

		// convert to an actual datetime
		DateTimeKind dateTimeKind                  = DateTimeKind.Utc;
		s_network_date                             = new DateTime(1900, 1, 1, 0, 0, 0, dateTimeKind);			// NTP date counts starting from 1900 start
		s_network_date                             = s_network_date.AddMilliseconds((long)milliseconds);
		// Cleared so the next poll waits for a fresh reply.
		s_ntp_data                                 = null;

		Debug.Log("NetworkStateManager: Server date is " + s_network_date.ToLongDateString() + " " + s_network_date.ToLongTimeString());
	}

	/// <summary>
	/// Maps value cyclically into [min, max]: wrap(5, 0, 4) is 0 and wrap(-1, 0, 4) is 4. max must
	/// be at least min; max = min - 1 makes range 0 and divides by zero.
	/// </summary>
	private static int wrap(int value, int min, int max)
	{
		int range = max - min + 1;

		if(value < min)
		{
			value += range * ((min - value) / range + 1);
		}

		return min + (value - min) % range;
	}
}
