using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/** Structure used to send data to the server.
*/
public class GCMetricsServerCall : GCServerCall
{
	// The URL used for the game data server.
	const string PRODUCTION_URL = "https://analytics.example/collect.php";
	const string DEV_URL = "https://analytics-dev.example/collect.php";

	const string PACKET_ID_KEY = "packet_id";
	const string ACTION_KEY = "action";
	const string DEVICE_ID_KEY = "device_id";
	const string TIMESTAMP_KEY = "timestamp";
	const string PACKET_FROM_DISK_KEY = "disk_packet";

	public enum ServerErrorCodes : int
	{
		MissingUserInfo = 7,
		MissingNonce = 10,
		MissingKey = 11,
		InvalidContentType = 12,
		InvalidJson = 13,
		InvalidKey = 14,
		AddingUser = 15,
		MissingAction = 16,
		InvalidIp = 32,
		InvalidNonce = 42,
		MissingAppid	= 43, // the client 'game' param missing
		InvalidAppid	= 44, // 'game' param is invalid
		ServerError		= 46, // Server error - generic
		InvalidAction	= 48, //The client 'action' param is invalid
		MissingData = 49, // the client data param not sent
		MissingDeviceId = 50
	}

	public enum StatusCode
	{
		Success = 0,
		FailRetry = 100,
		FailDontRetry = 101,
	}

	// Stores the time at which we start the call, so that we can record metrics related to how long the call takes.
	float m_call_start_time;

	/// <summary>
	/// Debug builds post to DEV_URL and all other builds post to PRODUCTION_URL.
	/// </summary>
	public GCMetricsServerCall(long packet_id) : base(UnityEngine.Debug.isDebugBuild ? DEV_URL : PRODUCTION_URL, null, null)
	{
		PacketID = packet_id;
	}

	public long PacketID { get; protected set; }
	public StatusCode Status { get; protected set; }
	public ServerErrorCodes ServerCode { get; protected set; }

	//! Sends the specified json packet to the server.
	public bool send_data_to_server(string json_packet, bool was_read_from_disk)
    {
		Data[ACTION_KEY] = "push_metrics";
		Data[DATA_KEY] = json_packet;
		Data[PACKET_FROM_DISK_KEY] = was_read_from_disk;
		Data[PACKET_ID_KEY] = PacketID.ToString();
		Data[DEVICE_ID_KEY] = DeviceUtilities.get_vendor_id();
		Data[TIMESTAMP_KEY] = DateTimeUtilities.get_milliseconds_since_epoch();

		// Unscaled time keeps the measured duration independent of Time.timeScale, for example
		// while the game is paused.
		m_call_start_time = Time.unscaledTime;

		return Connect();
	}

	// <<private interface>>---------------------------

	protected override void process_server_response(Hashtable server_response)
    {
		#region debug logging

		Status = StatusCode.FailDontRetry;

		// For example, a send at 12.00 s and a response at 12.35 s give 0.35 s.
		float call_dt = Time.unscaledTime - m_call_start_time;

		Dictionary<string, string> dict = new Dictionary<string, string>
			{{"Module", "GCMetrics"}, {"Type", "TimeProfiling"}, {"Name", "ServerResponseTime"}};
		MetricEventData debug_metrics = new MetricEventData("Debug", "CyleBex", dict, call_dt);
		Metrics.track_event(debug_metrics, MetricsLevel.Debug);

		#endregion

		if (server_response.ContainsKey(ERROR_STR_KEY))
		{
			// server gave us an error
			int code = (int)server_response[ERROR_CODE];
			// Casting any int to the enum succeeds, so codes the client does not know are caught
			// by the IsDefined check below and are not retried.
			ServerCode = (ServerErrorCodes)code;
			if (!Enum.IsDefined(typeof(ServerErrorCodes), ServerCode))
			{
				// backend changed error codes whithout updating client.
				Status = StatusCode.FailDontRetry;
				call_finished();
				return;
			}

			switch(ServerCode)
			{
				// Only AddingUser and ServerError are retried. Every other code, including the
				// listed ones, falls through to FailDontRetry.
				case ServerErrorCodes.AddingUser:
				case ServerErrorCodes.ServerError:
					Status = StatusCode.FailRetry;
					break;
				case ServerErrorCodes.InvalidKey:
				case ServerErrorCodes.InvalidJson:
				case ServerErrorCodes.MissingNonce:
				case ServerErrorCodes.MissingUserInfo:
				case ServerErrorCodes.MissingAction:
				case ServerErrorCodes.MissingData:
				default:
					Status = StatusCode.FailDontRetry;
					break;
			}

			call_finished();
			return;
		}

		// check for success
		if(!(bool)server_response[SUCCESS_KEY])
		{
			Status = StatusCode.FailDontRetry;
			call_finished();
			return;
		}

		// get the data from the response
		Hashtable data = server_response[DATA_KEY] as Hashtable;
		if (!data.ContainsKey(PACKET_ID_KEY))
		{
			Status = StatusCode.FailDontRetry;
			call_finished();
			return;
		}

		// get the packet_id returned from the server and check that it matches
		long packet_id = Int64.MaxValue;
		try
		{
			// Convert.ToInt64 accepts a number or a numeric string. Bad formats, wrong types and
			// out-of-range values throw, and the packet is not retried.
			packet_id = Convert.ToInt64(data[PACKET_ID_KEY]);
		}
		catch (Exception e)
        {
			Status = StatusCode.FailDontRetry;
			call_finished();
			return;
		}

		// The server must echo the packet id sent by send_data_to_server. A different id means the
		// response does not belong to this packet.
		if (packet_id != PacketID)
		{
			Status = StatusCode.FailDontRetry;
			call_finished();
			return;
		}


		Status = StatusCode.Success;
		call_finished();
	}

	/// <summary>
	/// Every exit from process_server_response sets Status before calling this, so listeners always
	/// see the final status.
	/// </summary>
	void call_finished()
	{
		if(m_call_finished != null)
		{
			m_call_finished(this);
		}
	}
}
