// Engine stand-in (not Unity): UnityWebRequest, real HTTP through System.Net.Http.HttpClient on a background task.
// Send()/SendWebRequest() start the request and return an AsyncOperation a coroutine can yield on; when the response
// (or a failure) arrives the request is done on the main thread's next look. A failure with no answer (the host cannot
// be resolved or reached, the request was aborted) sets isError (isNetworkError), as Unity's; an HTTP error status is
// an answer and does not. Nothing here calls a fixed address.
using System;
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

		private static readonly HttpClient s_client = make_client();

		private readonly object m_lock = new object();
		private string m_url;
		private string m_method = kHttpVerbGET;
		private UploadHandler m_upload_handler;
		private DownloadHandler m_download_handler;

		private bool m_sent;
		private volatile bool m_done;
		private volatile bool m_aborted;
		private string m_error;
		private long m_response_code = -1;
		private CancellationTokenSource m_cancel;
		private UnityWebRequestAsyncOperation m_operation;

		public UnityWebRequest(string url, string method)
		{
			m_url = url;
			m_method = method;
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

		// Unity 5.x: true for system (network) errors only
		public bool isError { get { return isNetworkError; } }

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
			m_operation = new UnityWebRequestAsyncOperation();
			m_cancel = new CancellationTokenSource();
			Uri target;
			if (m_url == null || !Uri.TryCreate(m_url, UriKind.Absolute, out target) || (target.Scheme != "http" && target.Scheme != "https"))
			{
				finish(-1, null, m_url == null ? "No URL" : "Malformed URL");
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
			if (m_download_handler != null)
			{
				m_download_handler.Dispose();
			}
			if (m_upload_handler != null)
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
					message.Headers.ExpectContinue = body != null && body.Length > 0 ? (bool?)null : false;
					using (HttpResponseMessage response = await s_client.SendAsync(message, HttpCompletionOption.ResponseContentRead, m_cancel.Token).ConfigureAwait(false))
					{
						byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						finish((long)response.StatusCode, bytes, null);
					}
				}
			}
			catch (OperationCanceledException)
			{
				finish(-1, null, m_aborted ? "Request aborted" : "Request timeout");
			}
			catch (HttpRequestException exception)
			{
				finish(-1, null, describe(exception));
			}
			catch (Exception exception)
			{
				finish(-1, null, "Unknown Error: " + exception.Message);
			}
		}

		private void finish(long response_code, byte[] bytes, string failure)
		{
			if (bytes != null && m_download_handler != null)
			{
				try
				{
					// The download handler gets the whole body in one call after all of it has
					// arrived, unlike Unity, which feeds it chunks as they come in.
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
				m_error = failure;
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
