/// <summary>
/// Names of the popup channels (the style argument of PopupManager.request_popup).
/// </summary>
public static class AppPopup
{
	public static class PopupChannels
	{
		// the same style PopupManager uses when none is given
		public const string Generic = "Generic";
	}
}
