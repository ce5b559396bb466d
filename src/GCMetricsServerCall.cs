/*
 * Sends one metrics packet to the dev or production endpoint, picked by whether this is a debug
 * build. It turns the server reply into a StatusCode and passes itself back through
 * m_call_finished. GCMetricsAdapter keeps and resends a packet only on FailRetry and drops it on
 * every other status.
 */
using System;
using System.Collections;
using UnityEngine;


public class GCMetricsServerCall : GCServerCall
{
#region Constants
	private const string PRODUCTION_URL = "http://metrics.example/metrics.php";
	private const string DEV_URL = "http://metrics-dev.example/metrics.php";   

	//http keys
	private const string PACKET_ID_KEY = "packet_id";
	private const string ACTION_KEY = "action";
	private const string ADVERTISER_ID_KEY  = "advertiser_id";
	private const string TIMESTAMP_KEY = "timestamp";

	//these are returned from GCMETRICS
	public enum StatusCode
	{
		Success,                    //sent

		FailRetry = 100,            //dropped send and try again
		FailDontRetry = 101,           //dropped send and don't try again  
	}

	// Server ERROR Codes
	public enum ServerErrorCodes
	{
		MissingUserInfo     = 7,       
		MissingNonce        = 10,       
		MissingKey          = 11,
		InvalidContentType  = 12,
		InvalidJson         = 13,
		InvalidKey          = 14,
		AddingUser          = 15,

		MissingAction       = 16,       
		InvalidIp           = 32,       
		InvalidNonce        = 42,       
		MissingAppid        = 43,       
		InvalidAppid        = 44,       

		ServerError         = 46,       
		InvalidAction       = 48,       
		MissingData         = 49,       
		MissingDeviceId     = 50,       
	}
#endregion Constants

	public long PacketID
	{
		get;
		protected set;
	}

	public StatusCode Status
	{
		get;
		protected set;
	}
	
	public ServerErrorCodes ServerCode
	{
		get;
		protected set;
	}
	
	/// <summary>
	/// PacketID is kept so the reply can be checked against the packet that was sent.
	/// </summary>
	public GCMetricsServerCall(long packet_id) : base(Debug.isDebugBuild ? DEV_URL : PRODUCTION_URL) {
		PacketID = packet_id;
	}
	
	public bool send_data_to_server(string json_packet, string advertiser_id)
	{
		Data[ACTION_KEY] = "push_metrics";
		Data[DATA_KEY] = json_packet;
		Data[PACKET_ID_KEY] = PacketID.ToString();
		Data[ADVERTISER_ID_KEY] = advertiser_id;
		Data[TIMESTAMP_KEY] = DateTimeUtilities.get_milliseconds_since_epoch();

		return Connect();
	}

	protected override void process_server_response(Hashtable server_response)
	{
		// Starts at FailDontRetry, so only a reply that passes every check reaches the Success
		// assignment at the end.
		Status = StatusCode.FailDontRetry;

		if (server_response.ContainsKey(ERROR_STR_KEY))
		{
			int error_code = (int)server_response[ERROR_CODE];
			try
			{
				ServerCode = (ServerErrorCodes)Enum.Parse(typeof(ServerErrorCodes), error_code.ToString());
			}
			catch (Exception)
			{
				Status = StatusCode.FailDontRetry;
				call_finished();
				return;
			}

			switch (ServerCode)
			{
				// Only these two codes count as passing problems. Code 46 gives FailRetry and the
				// packet is resent later; code 13 gives FailDontRetry.
				case ServerErrorCodes.AddingUser:
				case ServerErrorCodes.ServerError:
					Status = StatusCode.FailRetry;
					break;

				default:
					Status = StatusCode.FailDontRetry;
					break;
			}
			call_finished();
			return;
		}
		else if (!(bool)server_response[SUCCESS_KEY])
		{
			Status = StatusCode.FailDontRetry;
			call_finished();
			return;
		}
		else
		{
			Hashtable response_data = server_response[DATA_KEY] as Hashtable;
			
			// A success reply must send the packet id back. Sending packet 42 and getting 41 gives
			// FailDontRetry.
			if (!response_data.ContainsKey(PACKET_ID_KEY))
			{
				Status = StatusCode.FailDontRetry;
				call_finished();
				return;
			}
			
			// long.MaxValue is never compared, because a failed conversion returns early.
			long returned_packet_id = long.MaxValue;
			try
			{
				returned_packet_id = Convert.ToInt64(response_data[PACKET_ID_KEY]);
			}
			catch(Exception)
			{
				Status = StatusCode.FailDontRetry;
				call_finished();
				return;
			}

			if(returned_packet_id != PacketID)
			{
				Status = StatusCode.FailDontRetry;
				call_finished();
				return;
			}
		}
		
		Status = StatusCode.Success;
		call_finished();
	}
	
	private void call_finished()
	{
		// With no callback set, the outcome can only be read from Status.
		if(m_call_finished != null)
		{
			m_call_finished(this);
		}
	}
}
