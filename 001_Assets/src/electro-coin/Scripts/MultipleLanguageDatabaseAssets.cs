/// <summary> Keys of the localized texts, which are also their English text. </summary>
public static class MultipleLanguageDatabaseAssets
{
	public const string InternetConnectionRequiredLocKey = "Internet Connection Required";
}
