using System;

/// <summary>
/// Where the game's own servers (metrics, heartbeat, data portal, social API) are reached. The host sets the address
/// in the COIN_DOZER_METRICS_URL environment variable (default: a server on this machine); an address named in the
/// code keeps its path and query and goes to that server instead of its own host.
/// </summary>
public static class GCServerSettings
{
	private const string METRICS_URL_SETTING = "COIN_DOZER_METRICS_URL";
	private const string DEFAULT_METRICS_URL = "http://127.0.0.1:8737/";

	private static string MetricsUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable(METRICS_URL_SETTING);
			return string.IsNullOrEmpty(url) ? DEFAULT_METRICS_URL : url;
		}
	}

	/// <summary> The code's address with its scheme and host replaced by the setting's. </summary>
	public static string redirect(string code_url)
	{
		if (string.IsNullOrEmpty(code_url))
		{
			return code_url;
		}

		string path = string.Empty;
		Uri code_uri;
		if (Uri.TryCreate(code_url, UriKind.Absolute, out code_uri))
		{
			path = code_uri.PathAndQuery.TrimStart('/');
		}

		string base_url = MetricsUrl;
		if (!base_url.EndsWith("/"))
		{
			base_url += "/";
		}
		return base_url + path;
	}
}
