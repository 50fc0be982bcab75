/*
 * Fetches the current UTC time from a list of NTP servers over UDP and reports it through
 * on_date_set_event, along with whether a server answered. query_network_date starts a chain of
 * socket callbacks on background threads: connect, send a 48-byte request, then receive a 48-byte
 * reply. It also starts a Unity coroutine that polls the shared s_ntp_data every half second. A
 * receive and a one-second timer race through an interlocked flag, so only one of them handles
 * each attempt. Each failure moves on to the next server until as many attempts have failed as
 * there are servers.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Threading;

// This is the same network helper as a GameCore::NetworkHelper, but adapted for MonoBehavor timing
public static class NetworkHelper
{
	// CONSTANTS
	private const string DATE_SAVE_KEY = "NetworkHelper::Date";
	/// <summary>
	/// Compared against Time.time, so a repeat query inside this window reports the local time as
	/// offline.
	/// </summary>
	private const float QUERY_DELAY = 5.0f;										// only allow this query to occur every x seconds
	private const float POLL_RATE = 0.5f;										// how long in seconds to attempt to poll the dates
	private const int TIMEOUT = 1000;											// in milliseconds -> NETWORK_POLL_RATE
	
	private const int NTP_MESSAGE_SIZE = 48;									// size of data sent to refresh
	private const int UDP_PORT_NUMBER = 123;									// for NTP requests
	
	private const int FLAG_RECIEVED = 1;
	private const int FLAG_TIMEOUT = 2;
	
	private const byte SERVER_OFFSET = 40;


	// REFRESH STRINGS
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
	};


	// QUERY DATA
	private static byte[] s_ntp_data = null;
	private static System.Threading.Timer s_timer = null;
	private static DateTime s_network_date;
	private static float s_time_queried = float.MinValue;

	private static int s_current_index = 0;
	private static int s_sucessful_index = -1;
	private static int s_failures = 0;

	private static bool s_in_progress = false;
	
	private static object s_coroutine_object = new object();
	private static bool s_online = false;


	// TIME EVENT DELEGATES
	public static event Action<DateTime, bool> on_date_set_event = null;


	// SOCKET
	public class NetworkObject
	{
		public Socket Socket { get; set; }
		public byte[] Data { get; set; }
		/// <summary>
		/// Zero while an attempt is open; the receive or the timeout swaps in its own value, and
		/// the one that finds it nonzero quits. It is a field so Interlocked can take it by ref.
		/// </summary>
		internal int flag_value;
		public int Flag { get { return flag_value; } set { flag_value = value; } }
	}

	public static void stop_timer()
	{
		if (s_timer != null)
		{
			s_timer.Dispose();
			s_timer = null;
		}

		s_in_progress = false;
	}
	
	public static void query_network_date()
	{
		// Reset first, so an early exit reports the local UTC clock with online set to false.
		s_online = false;
		s_network_date = DateTime.UtcNow;

		if (!NetworkStateManager.isConnected ||
			(UnityEngine.Time.time - s_time_queried < QUERY_DELAY) ||
			s_in_progress)
		{
			if (on_date_set_event != null)
				on_date_set_event(s_network_date, s_online);
			return;
		}

		// Each query clears the shared reply buffer the coroutine polls and starts with zero
		// failures.
		s_ntp_data = null;

		s_in_progress = true;
		s_time_queried = UnityEngine.Time.time;
		s_current_index = (s_sucessful_index != -1) ? s_sucessful_index : 0;
		s_failures = 0;

		connect_async();
		// The coroutine runs on Unity's main thread, so after a network attempt the event fires
		// there, even though the sockets complete on other threads.
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "NetworkPollDataCoroutine", poll_data_coroutine());
	}

	
	private static void connect_async()
	{
		try
		{
			NetworkObject network_object = new NetworkObject();
			network_object.Data = new byte[NTP_MESSAGE_SIZE];
			network_object.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			network_object.Socket.BeginConnect(s_ntp_servers[s_current_index], UDP_PORT_NUMBER, new AsyncCallback(on_connect_complete), network_object);
		}
		catch (Exception e) { on_socket_exception(e); }
	}
	
	private static void on_connect_complete(IAsyncResult async_result)
	{
		try
		{
			// for building the NTP request
			NetworkObject network_object = async_result.AsyncState as NetworkObject;
			network_object.Socket.EndConnect(async_result);
			
			byte[] NTP_Data = new byte[NTP_MESSAGE_SIZE];
			NTP_Data[0] = 0x1B;
			network_object.Socket.BeginSend(NTP_Data, 0, NTP_MESSAGE_SIZE, 0, new AsyncCallback(on_send_complete), network_object);
		}
		catch (Exception e) { on_socket_exception(e); }
	}
	
	private static void on_send_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject network_object = async_result.AsyncState as NetworkObject;
			
			async_result = network_object.Socket.BeginReceive(network_object.Data, 0, NTP_MESSAGE_SIZE, 0, new AsyncCallback(on_recieve_complete), network_object);
			// The timeout timer is armed only when the receive did not finish synchronously, and
			// it fires once after TIMEOUT milliseconds.
			if(!async_result.IsCompleted)
				s_timer = new System.Threading.Timer(on_timeout, network_object, TIMEOUT, Timeout.Infinite);
		}
		catch (Exception e) { on_socket_exception(e); }
	}

	private static void on_recieve_complete(IAsyncResult async_result)
	{
		try
		{
			NetworkObject network_object = async_result.AsyncState as NetworkObject;
			int value = network_object.Flag;
			// Claims the attempt by swapping the flag from 0 to FLAG_RECIEVED; if the timeout has
			// already claimed it, this late reply is dropped.
			if (Interlocked.CompareExchange(ref network_object.flag_value, FLAG_RECIEVED, 0) != 0) // new value, comparand
				return;
			
			int bytes_recieved = network_object.Socket.EndReceive(async_result);
			if(bytes_recieved < NTP_MESSAGE_SIZE)
			{
				// A short read releases the claim and asks for the remaining bytes, into the rest
				// of the same buffer.
				Interlocked.Exchange(ref network_object.flag_value, 0);
				network_object.Socket.BeginReceive(network_object.Data, bytes_recieved, NTP_MESSAGE_SIZE - bytes_recieved, 0, new AsyncCallback(on_recieve_complete), network_object);
			}
			else
			{
				// Publishing the filled buffer is what ends the coroutine's wait loop.
				s_ntp_data = network_object.Data;
				
				network_object.Socket.Shutdown(SocketShutdown.Both);
				network_object.Socket.Close();
				stop_timer();
			}
		}
		catch (Exception e) { on_socket_exception(e); }
	}
	
	private static void on_socket_exception(Exception e)
	{
		Console.WriteLine("NetworkHelper::on_socket_exception " + e.ToString());
		// on_failure gets no socket here, so it only counts the failure and moves to the next
		// server.
		on_failure();
	}
	
	private static void on_timeout(object obj)
	{
		NetworkObject network_object = obj as NetworkObject;

		int value = network_object.Flag;
		if (System.Threading.Interlocked.CompareExchange(ref network_object.flag_value, FLAG_TIMEOUT, 0) != 0)
			return;
		
		s_timer.Dispose();
		s_timer = null;

		on_failure(network_object); // need to attempt to shutdown the socket
	}

	private static void on_failure(NetworkObject network_object = null)
	{
		s_failures++;
		if (network_object != null)
		{
			try
			{
				if (network_object.Socket.Connected)
					network_object.Socket.Shutdown(SocketShutdown.Both);
				network_object.Socket.Close();
			}
			catch(Exception e) { Console.WriteLine("NetworkHelper::on_socket_exception " + e.ToString()); }
		}

		if (s_failures < s_ntp_servers.Length)
		{
			// Moves to the next server index through MathHelper.wrap and starts a fresh socket;
			// once failures equal the server count, s_in_progress clears and the coroutine stops
			// waiting.
			s_current_index = (int)MathHelper.wrap(s_current_index + 1, 0, s_ntp_servers.Length);
			connect_async();
		}
		else
			s_in_progress = false;
	}

	private static IEnumerator poll_data_coroutine()
	{
		// If every server fails, the event reports the local time set when the query started, with
		// online set to false.
		while (s_ntp_data == null && s_in_progress)
			yield return new UnityEngine.WaitForSeconds(POLL_RATE);

		if (s_ntp_data != null)
			parse_ntp_data();

		if (on_date_set_event != null)
			on_date_set_event(s_network_date, s_online);
	}

	private static void parse_ntp_data()
	{
		bool is_invalid_data = true;
		// A buffer of all zero bytes counts as no reply, which leaves the date and offline status
		// from the query start.
		for (int i = 0; i < NTP_MESSAGE_SIZE; ++i)
		{
			if (s_ntp_data[i] != 0)
			{
				is_invalid_data = false;
				break;
			}
		}
		if (is_invalid_data)
			return;
		
		// Reads two big-endian 32-bit words starting at byte SERVER_OFFSET: whole seconds since
		// 1900, then a binary fraction of a second.
		ulong secondsSince1900 = ((ulong)s_ntp_data[SERVER_OFFSET + 0] << 24) | ((ulong)s_ntp_data[SERVER_OFFSET + 1] << 16) | ((ulong)s_ntp_data[SERVER_OFFSET + 2] << 8) | s_ntp_data[SERVER_OFFSET + 3];
		// The fraction counts units of 1/2^32 second; for example, 2147483648 adds 500 ms to
		// seconds times 1000.
		ulong fractionalSeconds = ((ulong)s_ntp_data[SERVER_OFFSET + 4] << 24) | ((ulong)s_ntp_data[SERVER_OFFSET + 5] << 16) | ((ulong)s_ntp_data[SERVER_OFFSET + 6] << 8) | s_ntp_data[SERVER_OFFSET + 7];
		
		// Magic numbers: 4,294,967,296 = 256 ^ 4 (4 bytes)
		// 1000 milliseconds / 1 second
		// NTP uses this weird division to allow sub seconds
		ulong milliseconds = ((secondsSince1900 * 1000) + ((fractionalSeconds * 1000) / 4294967296UL));
		
		// Adding the milliseconds to 1900-01-01 UTC gives the server's time; the buffer is then
		// cleared so the next query waits for a new reply.
		s_network_date = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		s_network_date = s_network_date.AddMilliseconds((Int64)milliseconds);
		s_ntp_data = null;
		s_online = true;
	}
}
