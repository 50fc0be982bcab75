using System.Net;

/// <summary>
/// The answer to an HttpCallRequest: the server's status and body, or why no answer came (ErrorStr).
/// </summary>
public class HttpCallResponse
{
	public string ErrorStr { get; set; }
	public string DataStr { get; internal set; }
	public HttpStatusCode StatusCode { get; internal set; }
}
