/*
 * A small working replacement of the game's server (it can't be had), on 127.0.0.1:
 *   metrics.php  action push_metrics keeps each packet as one file per packet id in the folder it
 *                is given, and answers success with the packet id it received.
 *   store.php    refuses every receipt: it answers the verify table with the code it was sent and
 *                status Invalidated (42001). It checks no key.
 * A request it cannot read is answered with an error and the game's matching server error code.
 * Usage: GameServer --port 8642 --dir <packet folder>
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Program
{
	// The numbers of GCMetricsServerCall.ServerErrorCodes.
	private const int INVALID_JSON = 13;
	private const int MISSING_ACTION = 16;
	private const int INVALID_ACTION = 48;
	private const int MISSING_DATA = 49;

	private const int STATUS_INVALIDATED = 42001;

	private static string s_packet_folder;

	public static void Main(string[] args)
	{
		int port = 8642;
		s_packet_folder = Path.Combine(Path.GetTempPath(), "gameserver-packets");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--dir")
				s_packet_folder = args[i + 1];
		}
		Directory.CreateDirectory(s_packet_folder);

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("game server stand-in on 127.0.0.1:" + port + ", packets in " + s_packet_folder);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();

			JsonObject answer = answer_request(context.Request.Url.AbsolutePath, body);
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	private static JsonObject answer_request(string path, string body)
	{
		JsonObject request;
		try
		{
			request = JsonNode.Parse(body) as JsonObject;
		}
		catch (JsonException)
		{
			request = null;
		}
		if (request == null)
			return error("Invalid JSON", INVALID_JSON);

		if (path.EndsWith("/store.php"))
			return verify_receipt(request);
		if (path.EndsWith("/metrics.php"))
			return push_metrics(request);
		return error("Invalid action", INVALID_ACTION);
	}

	private static JsonObject push_metrics(JsonObject request)
	{
		string action = (string)request["action"];
		if (action == null)
			return error("Missing action", MISSING_ACTION);
		if (action != "push_metrics")
			return error("Invalid action", INVALID_ACTION);

		string packet = (string)request["data"];
		string packet_id = (string)request["packet_id"];
		if (packet == null || packet_id == null)
			return error("Missing data", MISSING_DATA);

		long id;
		try
		{
			JsonNode.Parse(packet);
		}
		catch (JsonException)
		{
			return error("Invalid JSON", INVALID_JSON);
		}
		if (!long.TryParse(packet_id, out id))
			return error("Missing data", MISSING_DATA);

		File.WriteAllText(Path.Combine(s_packet_folder, id.ToString()), packet);
		Console.WriteLine("metrics packet " + id + " from " + (string)request["advertiser_id"] + " kept");
		return success(new JsonObject { ["packet_id"] = id });
	}

	private static JsonObject verify_receipt(JsonObject request)
	{
		JsonObject verify = request["verify"] as JsonObject;
		if (verify == null || verify["code"] == null)
			return error("Missing data", MISSING_DATA);

		Console.WriteLine("receipt for " + (string)verify["product_id"] + " refused");
		return success(new JsonObject
		{
			["verify"] = new JsonObject { ["code"] = (string)verify["code"], ["status"] = STATUS_INVALIDATED }
		});
	}

	private static JsonObject success(JsonObject data)
	{
		return new JsonObject { ["success"] = true, ["data"] = data };
	}

	private static JsonObject error(string message, int code)
	{
		return new JsonObject { ["success"] = false, ["error"] = message, ["error_code"] = code };
	}
}
