// Engine stand-in (not Unity): UnityWebRequest, real HTTP through System.Net.Http.HttpClient on a background task.
// Send()/SendWebRequest() start the request and return an AsyncOperation a coroutine can yield on; when the response
// (or a failure) arrives the request becomes isDone on the main thread's next look. A connection failure sets isError
// (isNetworkError) and error, as Unity's ("Cannot resolve destination host", "Cannot connect to destination host",
// "Request timeout", "Request aborted"); an HTTP status >= 400 sets isHttpError. Nothing here calls a fixed address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbCREATE = "CREATE";
		public const string kHttpVerbDELETE = "DELETE";

		private static readonly HttpClient s_client = make_client();

		private readonly object m_lock = new object();
		private string m_url;
		private string m_method = kHttpVerbGET;
		private UploadHandler m_upload_handler;
		private DownloadHandler m_download_handler;
		private readonly Dictionary<string, string> m_request_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> m_response_headers;
		private int m_timeout;
		private int m_redirect_limit = 32;
		private bool m_chunked_transfer;
		private bool m_use_http_continue = true;
		private bool m_dispose_download_handler = true;
		private bool m_dispose_upload_handler = true;

		private bool m_sent;
		private volatile bool m_done;
		private volatile bool m_aborted;
		private string m_error;
		private long m_response_code = -1;
		private ulong m_downloaded_bytes;
		private ulong m_uploaded_bytes;
		private CancellationTokenSource m_cancel;
		private UnityWebRequestAsyncOperation m_operation;

		public UnityWebRequest()
		{
		}

		public UnityWebRequest(string url)
		{
			m_url = url;
		}

		public UnityWebRequest(Uri uri)
		{
			m_url = uri != null ? uri.AbsoluteUri : null;
		}

		public UnityWebRequest(string url, string method)
		{
			m_url = url;
			m_method = method;
		}

		public UnityWebRequest(Uri uri, string method) : this(uri)
		{
			m_method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			m_url = url;
			m_method = method;
			m_download_handler = downloadHandler;
			m_upload_handler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest Delete(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbDELETE);
		}

		public static UnityWebRequest Head(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbHEAD);
		}

		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		}

		public static UnityWebRequest Put(string uri, string bodyData)
		{
			return Put(uri, System.Text.Encoding.UTF8.GetBytes(bodyData ?? string.Empty));
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			string encoded = postData != null ? Uri.EscapeDataString(postData).Replace("%20", "+").Replace("%3D", "=").Replace("%26", "&") : string.Empty;
			UploadHandlerRaw upload = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(encoded));
			upload.contentType = "application/x-www-form-urlencoded";
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		public static string EscapeURL(string s)
		{
			return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " "));
		}

		public string url
		{
			get { return m_url; }
			set { check_modifiable(); m_url = value; }
		}

		public Uri uri
		{
			get { return m_url != null ? new Uri(m_url) : null; }
			set { check_modifiable(); m_url = value != null ? value.AbsoluteUri : null; }
		}

		public string method
		{
			get { return m_method; }
			set { check_modifiable(); m_method = value; }
		}

		public UploadHandler uploadHandler
		{
			get { return m_upload_handler; }
			set { check_modifiable(); m_upload_handler = value; }
		}

		public DownloadHandler downloadHandler
		{
			get { return m_download_handler; }
			set { check_modifiable(); m_download_handler = value; }
		}

		// seconds; 0 = no timeout of its own
		public int timeout { get { return m_timeout; } set { m_timeout = Math.Max(0, value); } }
		public int redirectLimit { get { return m_redirect_limit; } set { m_redirect_limit = value; } }
		public bool chunkedTransfer { get { return m_chunked_transfer; } set { m_chunked_transfer = value; } }
		public bool useHttpContinue { get { return m_use_http_continue; } set { m_use_http_continue = value; } }
		public bool disposeDownloadHandlerOnDispose { get { return m_dispose_download_handler; } set { m_dispose_download_handler = value; } }
		public bool disposeUploadHandlerOnDispose { get { return m_dispose_upload_handler; } set { m_dispose_upload_handler = value; } }

		public bool isModifiable { get { return !m_sent; } }
		public bool isDone { get { return m_done; } }

		public bool isNetworkError
		{
			get
			{
				lock (m_lock)
				{
					return m_done && m_error != null && m_response_code < 0;
				}
			}
		}

		public bool isHttpError { get { return m_done && m_response_code >= 400; } }

		// Unity 5.x: true for system (network) errors only
		public bool isError { get { return isNetworkError; } }

		public string error
		{
			get
			{
				lock (m_lock)
				{
					return m_error;
				}
			}
		}

		public long responseCode
		{
			get
			{
				lock (m_lock)
				{
					return m_done ? m_response_code : -1;
				}
			}
		}

		public float downloadProgress { get { return m_done ? 1f : (m_sent ? 0f : -1f); } }
		public float uploadProgress { get { return m_done ? 1f : (m_sent ? 0f : -1f); } }
		public ulong downloadedBytes { get { lock (m_lock) { return m_downloaded_bytes; } } }
		public ulong uploadedBytes { get { lock (m_lock) { return m_uploaded_bytes; } } }

		public void SetRequestHeader(string name, string value)
		{
			check_modifiable();
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			}
			m_request_headers[name] = value ?? string.Empty;
		}

		public string GetRequestHeader(string name)
		{
			string value;
			return m_request_headers.TryGetValue(name, out value) ? value : null;
		}

		public string GetResponseHeader(string name)
		{
			lock (m_lock)
			{
				string value;
				return m_response_headers != null && m_response_headers.TryGetValue(name, out value) ? value : null;
			}
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			lock (m_lock)
			{
				return m_response_headers != null ? new Dictionary<string, string>(m_response_headers) : null;
			}
		}

		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_sent)
			{
				Debug.LogError("UnityWebRequest has already been sent; cannot begin request");
				return m_operation;
			}
			m_sent = true;
			m_operation = new UnityWebRequestAsyncOperation(this);
			m_cancel = new CancellationTokenSource();
			Uri target;
			if (m_url == null || !Uri.TryCreate(m_url, UriKind.Absolute, out target) || (target.Scheme != "http" && target.Scheme != "https"))
			{
				finish(-1, null, null, m_url == null ? "No URL" : "Malformed URL");
				return m_operation;
			}
			Task.Run(() => run(target));
			return m_operation;
		}

		public void Abort()
		{
			if (!m_sent || m_done)
			{
				return;
			}
			m_aborted = true;
			try
			{
				m_cancel.Cancel();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		public void Dispose()
		{
			Abort();
			if (m_dispose_download_handler && m_download_handler != null)
			{
				m_download_handler.Dispose();
			}
			if (m_dispose_upload_handler && m_upload_handler != null)
			{
				m_upload_handler.Dispose();
			}
		}

		private async Task run(Uri target)
		{
			try
			{
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(m_method ?? kHttpVerbGET), target))
				{
					byte[] body = m_upload_handler != null ? m_upload_handler.data : null;
					if (body != null)
					{
						ByteArrayContent content = new ByteArrayContent(body);
						string content_type = m_upload_handler.contentType ?? "application/octet-stream";
						content.Headers.TryAddWithoutValidation("Content-Type", content_type);
						message.Content = content;
					}
					message.Headers.ExpectContinue = m_use_http_continue && body != null && body.Length > 0 ? (bool?)null : false;
					foreach (KeyValuePair<string, string> header in m_request_headers)
					{
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
						{
							message.Content.Headers.Remove(header.Key);
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					CancellationToken token = m_cancel.Token;
					CancellationTokenSource timeout_source = null;
					if (m_timeout > 0)
					{
						timeout_source = CancellationTokenSource.CreateLinkedTokenSource(token);
						timeout_source.CancelAfter(TimeSpan.FromSeconds(m_timeout));
						token = timeout_source.Token;
					}
					try
					{
						using (HttpResponseMessage response = await s_client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
						{
							byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
							foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
							{
								headers[header.Key] = string.Join(", ", header.Value);
							}
							foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
							{
								headers[header.Key] = string.Join(", ", header.Value);
							}
							if (body != null)
							{
								m_upload_handler.m_sent = true;
							}
							finish((long)response.StatusCode, bytes, headers, null);
						}
					}
					finally
					{
						if (timeout_source != null)
						{
							timeout_source.Dispose();
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				finish(-1, null, null, m_aborted ? "Request aborted" : "Request timeout");
			}
			catch (HttpRequestException exception)
			{
				finish(-1, null, null, describe(exception));
			}
			catch (Exception exception)
			{
				finish(-1, null, null, "Unknown Error: " + exception.Message);
			}
		}

		private void finish(long response_code, byte[] bytes, Dictionary<string, string> headers, string failure)
		{
			if (bytes != null && m_download_handler != null)
			{
				try
				{
					m_download_handler.receive_all(bytes);
				}
				catch (Exception exception)
				{
					failure = "Download handler failed: " + exception.Message;
				}
			}
			lock (m_lock)
			{
				m_response_code = response_code;
				m_response_headers = headers;
				m_error = failure;
				m_downloaded_bytes = bytes != null ? (ulong)bytes.Length : 0UL;
				m_uploaded_bytes = m_upload_handler != null && m_upload_handler.data != null && response_code >= 0 ? (ulong)m_upload_handler.data.Length : 0UL;
			}
			m_done = true;
			m_operation.mark_done();
		}

		private static string describe(HttpRequestException exception)
		{
			Exception inner = exception.InnerException;
			while (inner != null)
			{
				SocketException socket = inner as SocketException;
				if (socket != null)
				{
					if (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain)
					{
						return "Cannot resolve destination host";
					}
					return "Cannot connect to destination host";
				}
				WebException web = inner as WebException;
				if (web != null && web.Status == WebExceptionStatus.NameResolutionFailure)
				{
					return "Cannot resolve destination host";
				}
				inner = inner.InnerException;
			}
			return "Cannot connect to destination host";
		}

		private void check_modifiable()
		{
			if (m_sent)
			{
				throw new InvalidOperationException("UnityWebRequest has already been sent and its properties can no longer be altered");
			}
		}

		private static HttpClient make_client()
		{
			HttpClientHandler handler = new HttpClientHandler();
			handler.AllowAutoRedirect = true;
			handler.UseCookies = false;
			HttpClient client = new HttpClient(handler);
			client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
			return client;
		}
	}
}
