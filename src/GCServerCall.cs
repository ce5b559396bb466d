using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

// A call to the game's server: posts its table as JSON and hands the decoded answer to
// process_server_response on the main thread. A call that fails gets a table with an error
// string and an int error code; one that gets no readable answer has the server-error code, to be retried.
public abstract class GCServerCall
{
	public const string DATA_KEY = "data";
	public const string SUCCESS_KEY = "success";
	public const string ERROR_STR_KEY = "error";
	public const string ERROR_CODE = "error_code";

	private const string SERVER_ROOT_SETTING_KEY = "ServerRoot";
	private static readonly HttpClient s_client = new HttpClient();

	protected Hashtable m_server_data;
	public Action<object> m_call_finished;

	public string BaseUrl { get; set; }

	public Hashtable Data
	{
		get { return m_server_data; }
	}

	protected GCServerCall(string url) : this(url, null, null)
	{
	}

	protected GCServerCall(string url, Hashtable data, Action<object> call_finished)
	{
		BaseUrl = url;
		m_server_data = data ?? new Hashtable();
		m_call_finished = call_finished;
	}

	// Where the settings name the server root, the call keeps its own path and goes there.
	private string get_request_url()
	{
		string root = GameSettings.get_string(SERVER_ROOT_SETTING_KEY);
		if (string.IsNullOrEmpty(root))
			return BaseUrl;

		Uri url;
		string path = Uri.TryCreate(BaseUrl, UriKind.Absolute, out url) ? url.PathAndQuery : BaseUrl;
		return root.TrimEnd('/') + "/" + path.TrimStart('/');
	}

	public bool Connect()
	{
		Task<string> request;
		try
		{
			StringContent content = new StringContent(JSONUtility.encode_json(m_server_data), Encoding.UTF8, "application/json");
			request = post(get_request_url(), content);
		}
		catch (Exception)
		{
			return false;
		}

		return CoroutineManager.Instance.start_coroutine(this, "connect", wait_for_response(request));
	}

	private static async Task<string> post(string url, HttpContent content)
	{
		using (HttpResponseMessage response = await s_client.PostAsync(url, content))
		{
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}
	}

	private IEnumerator wait_for_response(Task<string> request)
	{
		while (!request.IsCompleted)
		{
			yield return null;
		}

		Hashtable response = request.Status == TaskStatus.RanToCompletion ? JSONUtility.decode_json(request.Result) as Hashtable : null;
		if (response == null)
		{
			response = new Hashtable();
			response[ERROR_STR_KEY] = request.Exception != null ? request.Exception.GetBaseException().Message : "Unreadable answer";
			response[ERROR_CODE] = (int)GCMetricsServerCall.ServerErrorCodes.ServerError;
		}
		else if (response.ContainsKey(ERROR_CODE))
		{
			response[ERROR_CODE] = Convert.ToInt32(response[ERROR_CODE]);
		}

		process_server_response(response);
	}

	protected abstract void process_server_response(Hashtable server_response);
}
