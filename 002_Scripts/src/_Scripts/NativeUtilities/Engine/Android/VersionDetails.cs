/// <summary> A newer version of the app that the store offers, as the native version check reports it. </summary>
public class VersionDetails
{
	public string Version { get; set; }
	public string ReleaseNotes { get; set; }
}
