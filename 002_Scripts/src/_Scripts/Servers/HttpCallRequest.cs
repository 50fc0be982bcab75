using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// One HTTP call of the game's server calls (GCServerCall, GCSocialCall). Connect() sends it on a background task;
/// the answer is handed back on the main thread (a CoroutineManager coroutine waits for the task): any HTTP answer
/// goes to m_call_succeeded (the caller checks the status), no answer at all (no server, timeout) to m_call_failed.
/// </summary>
public class HttpCallRequest
{
	public enum HttpMethods
	{
		GET,
		POST
	}

	private const int TIMEOUT_SECONDS = 30;
	private const string COROUTINE_NAME = "http_call";

	private static readonly HttpClient s_client = new HttpClient() { Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS) };

	public Action<HttpCallResponse> m_call_succeeded;
	public Action<HttpCallResponse> m_call_failed;

	private Dictionary<string, string> m_headers = new Dictionary<string, string>();

	public HttpMethods HttpMethod { get; set; }
	public string UrlStr { get; set; }
	public string DataStr { get; set; }

	public HttpCallRequest()
	{
		HttpMethod = HttpMethods.GET;
	}

	public void set_header(string name, string value)
	{
		m_headers[name] = value;
	}

	/// <summary> Starts the call; false when the address is no absolute URL. </summary>
	public bool Connect()
	{
		Uri uri;
		if (string.IsNullOrEmpty(UrlStr) || !Uri.TryCreate(UrlStr, UriKind.Absolute, out uri))
		{
			return false;
		}

		HttpRequestMessage message = build_message(uri);
		Task<HttpCallResponse> task = Task.Run(() => send(message));
		return CoroutineManager.Instance.start_coroutine(this, COROUTINE_NAME, wait_for_answer(task));
	}

	private HttpRequestMessage build_message(Uri uri)
	{
		HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(HttpMethod.ToString()), uri);
		if (DataStr != null && HttpMethod != HttpMethods.GET)
		{
			message.Content = new StringContent(DataStr, Encoding.UTF8);
		}

		foreach (KeyValuePair<string, string> header in m_headers)
		{
			if (message.Headers.TryAddWithoutValidation(header.Key, header.Value))
			{
				continue;
			}

			// Content headers (Content-type) belong to the body
			if (message.Content != null)
			{
				message.Content.Headers.Remove(header.Key);
				message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
		}

		return message;
	}

	private static async Task<HttpCallResponse> send(HttpRequestMessage message)
	{
		HttpCallResponse response = new HttpCallResponse();
		try
		{
			using (HttpResponseMessage answer = await s_client.SendAsync(message).ConfigureAwait(false))
			{
				response.DataStr = await answer.Content.ReadAsStringAsync().ConfigureAwait(false);
				response.StatusCode = answer.StatusCode;
			}
		}
		catch (Exception e)
		{
			Exception cause = e.InnerException ?? e;
			response.ErrorStr = (e is TaskCanceledException) ? "The call timed out: " + message.RequestUri : cause.Message;
		}
		finally
		{
			message.Dispose();
		}
		return response;
	}

	private IEnumerator wait_for_answer(Task<HttpCallResponse> task)
	{
		while (!task.IsCompleted)
		{
			yield return null;
		}

		HttpCallResponse response;
		if (task.IsFaulted || task.IsCanceled)
		{
			response = new HttpCallResponse();
			response.ErrorStr = task.Exception != null ? task.Exception.GetBaseException().Message : "The call was cancelled";
		}
		else
		{
			response = task.Result;
		}

		// No HTTP status means no answer came
		if (response.StatusCode == 0)
		{
			if (m_call_failed != null)
			{
				m_call_failed(response);
			}
		}
		else if (m_call_succeeded != null)
		{
			m_call_succeeded(response);
		}
	}
}
