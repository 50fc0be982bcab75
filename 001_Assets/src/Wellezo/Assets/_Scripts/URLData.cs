/// <summary> Store packages and addresses of the apps of AppType, and the legal pages. Store pages use the store's own
/// URL scheme (the Google Play or the Amazon Appstore app opens them). </summary>
public class URLData : Singleton<URLData>
{
	private const string PACKAGE_NAME = "com.dalratec.coindozer";
	private const string GOOGLE_STORE_URL = "market://details?id=";
	private const string AMAZON_STORE_URL = "amzn://apps/android?p=";

	public static string PrivacyPolicyURL
	{
		get { return "https://coindozer.example/privacy-policy"; }
	}

	public static string TermsOfServiceURL
	{
		get { return "https://coindozer.example/terms-of-service"; }
	}

	/// <summary> The Android package of the app: the standard app's package, with the variant's name after it for the
	/// others; DEFAULT is this build's own app. </summary>
	public string get_package_by_app_type(AppType app_type)
	{
		if (app_type == AppType.DEFAULT)
		{
			app_type = (AppType)System.Enum.Parse(typeof(AppType), Platforms.App.ToUpperInvariant());
		}

		if (app_type == AppType.STANDARD)
		{
			return PACKAGE_NAME;
		}

		return PACKAGE_NAME + "." + app_type.ToString().ToLowerInvariant();
	}

	/// <summary> The app's page in this build's store. </summary>
	public string get_url_by_app_type(AppType app_type)
	{
		return (Platforms.IsAmazon ? AMAZON_STORE_URL : GOOGLE_STORE_URL) + get_package_by_app_type(app_type);
	}
}
