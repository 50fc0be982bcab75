using System;

/// <summary>
/// Which build this is: the device platform (Android), the store and the app variant. The host sets the variant and
/// the store as environment settings: COIN_DOZER_APP = standard | haunted | jackpot | pirates (default standard) and
/// COIN_DOZER_STORE = google | amazon (default google).
/// </summary>
public static class Platforms
{
	private const string APP_SETTING = "COIN_DOZER_APP";
	private const string STORE_SETTING = "COIN_DOZER_STORE";

	private const string APP_STANDARD = "standard";
	private const string APP_HAUNTED = "haunted";
	private const string APP_JACKPOT = "jackpot";
	private const string APP_PIRATES = "pirates";
	private const string STORE_GOOGLE = "google";
	private const string STORE_AMAZON = "amazon";

	private static string s_app = read_setting(APP_SETTING, APP_STANDARD, APP_STANDARD, APP_HAUNTED, APP_JACKPOT, APP_PIRATES);
	private static string s_store = read_setting(STORE_SETTING, STORE_GOOGLE, STORE_GOOGLE, STORE_AMAZON);

	/// <summary> The device platform: this build runs on Android, whichever the store. </summary>
	public static Platform platform
	{
		get { return Platform.Android; }
	}

	/// <summary> The app variant's name (standard, haunted, jackpot or pirates). </summary>
	public static string App
	{
		get { return s_app; }
	}

	/// <summary> The store's name (google or amazon). </summary>
	public static string Store
	{
		get { return s_store; }
	}

	public static bool IsAmazon
	{
		get { return s_store == STORE_AMAZON; }
	}

	/// <summary> Amazon's "unlocked" distribution (in-app items given free): not this build, which sells them. </summary>
	public static bool IsAmazonUnlocked
	{
		get { return false; }
	}

	public static bool IsVanilla
	{
		get { return s_app == APP_STANDARD; }
	}

	public static bool IsHaunted
	{
		get { return s_app == APP_HAUNTED; }
	}

	public static bool IsJackpot
	{
		get { return s_app == APP_JACKPOT; }
	}

	public static bool IsPirates
	{
		get { return s_app == APP_PIRATES; }
	}

	public static bool IsiOS
	{
		get { return platform == Platform.IPhone || platform == Platform.IPad; }
	}

	private static string read_setting(string setting_name, string default_value, params string[] allowed_values)
	{
		string value = Environment.GetEnvironmentVariable(setting_name);
		if (string.IsNullOrEmpty(value))
		{
			return default_value;
		}

		value = value.Trim().ToLowerInvariant();
		if (Array.IndexOf(allowed_values, value) < 0)
		{
			UnityEngine.Debug.LogWarning(string.Format("Platforms: {0}={1} is not one of {2}; using {3}.", setting_name, value, string.Join("|", allowed_values), default_value));
			return default_value;
		}

		return value;
	}
}
