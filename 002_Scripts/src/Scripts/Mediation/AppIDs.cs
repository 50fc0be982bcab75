/*
 * Builds one dictionary of AppID entries keyed by name on first use, and answers every getter from
 * it. String entries are composed from the id name, Platforms.App and Platforms.Store, list
 * entries start empty, and two more string entries come from URLData and from Platforms.App.
 * Lookups by enum first turn the ValidAppIDs member into its name, so both lookup paths end in the
 * same dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// The per-build ids and keys of the SDKs and services, as a table of AppID entries by name. Each is a plain value
/// made of the id's name, the app variant and the store (e.g. "AdMobBannerID.standard.google"), which the SDK
/// stand-ins accept; none of them is a real account id, and no key opens a purchase or licence check. The id lists
/// (Google Play Games achievements and leaderboards, Tapjoy actions, AdColony zones) are empty: no entry is mapped.
/// Placement ids ("NAME_PLACEMENT") are not in the table, so the callers use the network's default id.
/// </summary>
public static class AppIDs
{
	/// <summary>
	/// Each name here becomes a string entry, and the enum getters look entries up by the
	/// ValidAppIDs member name, so a name must match its member exactly to be found.
	/// </summary>
	private static readonly string[] STRING_ID_NAMES = new string[]
	{
		"AdMobBannerID", "AdMobInterstitialId", "AndroidPublicKey", "ChartboostID", "ChartboostSignature",
		"FacebookAudienceNetworkInterstitialID", "InMobiAccountID", "InMobiBannerID", "InMobiIncentivizedID",
		"InMobiInterstitialID", "MoPubBannerID", "MoPubIncentivizedID", "MoPubInterstitialID", "PlayhavenID",
		"PlayhavenSecret", "VungleAppID", "AdColonyAppID", "TapjoySdkKey", "LeanPlumID", "LeanPlumDevelopmentKey",
		"LeanPlumProductionKey"
	};

	/// <summary>
	/// These entries are made with empty lists, so has_string_id reports false for each of them.
	/// </summary>
	private static readonly string[] STRING_LIST_ID_NAMES = new string[]
	{
		"GooglePlayGamesAchievements", "GooglePlayGamesLeaderboards", "TapjoyPayPerActionIDs", "AdColonyV4VZoneID"
	};

	private static Dictionary<string, AppID> s_app_ids = null;

	private static Dictionary<string, AppID> Table
	{
		get
		{
			// Built once on first access, so values from Platforms and URLData that change after
			// that point are not picked up again.
			if (s_app_ids == null)
			{
				s_app_ids = new Dictionary<string, AppID>();

				foreach (string name in STRING_ID_NAMES)
				{
					AppID app_id = new AppID(AppID.DataTypes.StringType, name);
					// For example, the name "MoPubBannerID" with app A and store B gives
					// "MoPubBannerID.A.B".
					app_id.StringID = string.Format("{0}.{1}.{2}", name, Platforms.App, Platforms.Store);
					// Entries are stored with the indexer, not Add, so a repeated name replaces
					// the earlier entry instead of throwing.
					s_app_ids[name] = app_id;
				}

				foreach (string name in STRING_LIST_ID_NAMES)
				{
					AppID app_id = new AppID(AppID.DataTypes.StringListType, name);
					app_id.StringListID = new List<string>();
					s_app_ids[name] = app_id;
				}

				// The package entry is added after the loops and keyed by its own Name, so it
				// would replace a listed entry of the same name.
				AppID package_id = new AppID(AppID.DataTypes.StringType, "PackageBundleID");
				package_id.StringID = URLData.Instance.get_package_by_app_type(AppType.DEFAULT);
				s_app_ids[package_id.Name] = package_id;

				AppID cross_promotion_id = new AppID(AppID.DataTypes.StringType, "InternalCrossPromotionID");
				// Composed from a fixed prefix and the app, with no store part.
				cross_promotion_id.StringID = "CoinDozer." + Platforms.App;
				s_app_ids[cross_promotion_id.Name] = cross_promotion_id;
			}

			return s_app_ids;
		}
	}

	/// <summary>
	/// Getters that take a ValidAppIDs member go through its ToString name, and the others pass a
	/// literal name because the enum has no member for it.
	/// </summary>
	public static string AdMobBannerID { get { return get_string_id(ValidAppIDs.AdMobBannerID); } }
	public static string AdMobInterstitialId { get { return get_string_id(ValidAppIDs.AdMobInterstitialId); } }
	public static string ChartboostID { get { return get_string_id(ValidAppIDs.ChartboostID); } }
	public static string ChartboostSignature { get { return get_string_id(ValidAppIDs.ChartboostSignature); } }
	public static string InMobiAccountID { get { return get_string_id("InMobiAccountID"); } }
	public static string InMobiBannerID { get { return get_string_id(ValidAppIDs.InMobiBannerID); } }
	public static string InMobiIncentivizedID { get { return get_string_id(ValidAppIDs.InMobiIncentivizedID); } }
	public static string InMobiInterstitialID { get { return get_string_id(ValidAppIDs.InMobiInterstitialID); } }
	public static string MoPubBannerID { get { return get_string_id(ValidAppIDs.MoPubBannerID); } }
	public static string MoPubIncentivizedID { get { return get_string_id(ValidAppIDs.MoPubIncentivizedID); } }
	public static string MoPubInterstitialID { get { return get_string_id(ValidAppIDs.MoPubInterstitialID); } }
	public static string PlayhavenID { get { return get_string_id(ValidAppIDs.PlayhavenID); } }
	public static string PlayhavenSecret { get { return get_string_id(ValidAppIDs.PlayhavenSecret); } }
	public static string VungleAppID { get { return get_string_id(ValidAppIDs.VungleAppID); } }
	public static string AdColonyAppID { get { return get_string_id("AdColonyAppID"); } }
	public static string TapjoySdkKey { get { return get_string_id("TapjoySdkKey"); } }
	public static string LeanPlumID { get { return get_string_id("LeanPlumID"); } }
	public static string LeanPlumDevelopmentKey { get { return get_string_id("LeanPlumDevelopmentKey"); } }
	public static string LeanPlumProductionKey { get { return get_string_id("LeanPlumProductionKey"); } }
	public static string PackageBundleID { get { return get_string_id("PackageBundleID"); } }
	public static string InternalCrossPromotionID { get { return get_string_id("InternalCrossPromotionID"); } }

	/// <summary>
	/// List getters never return null: a missing entry or a null list gives a new empty list.
	/// </summary>
	public static List<string> GooglePlayGamesAchievements { get { return get_string_list_id("GooglePlayGamesAchievements"); } }
	public static List<string> GooglePlayGamesLeaderboards { get { return get_string_list_id("GooglePlayGamesLeaderboards"); } }
	public static List<string> TapjoyPayPerActionIDs { get { return get_string_list_id("TapjoyPayPerActionIDs"); } }
	public static List<string> AdColonyV4VZoneID { get { return get_string_list_id("AdColonyV4VZoneID"); } }

	public static string get_app_id_name_by_enum(ValidAppIDs id)
	{
		// An enum value with no named member turns into its digits, which match no entry.
		return id.ToString();
	}

	public static bool has_string_id(ValidAppIDs id)
	{
		return has_string_id(get_app_id_name_by_enum(id));
	}

	/// <summary> Whether the build has the id: a non-empty string, or a list with entries. </summary>
	public static bool has_string_id(string name)
	{
		AppID app_id;
		// Null and unknown names count as absent.
		if (name == null || !Table.TryGetValue(name, out app_id))
		{
			return false;
		}

		if (app_id.Type == AppID.DataTypes.StringListType)
		{
			return app_id.StringListID != null && app_id.StringListID.Count > 0;
		}

		return !string.IsNullOrEmpty(app_id.StringID);
	}

	public static string get_string_id(ValidAppIDs id)
	{
		return get_string_id(get_app_id_name_by_enum(id));
	}

	public static string get_string_id(string name)
	{
		AppID app_id;
		if (name == null || !Table.TryGetValue(name, out app_id))
		{
			// Unknown names give null rather than an empty string, and a list entry asked for here
			// gives its StringID, which the table never sets.
			return null;
		}

		return app_id.StringID;
	}

	private static List<string> get_string_list_id(string name)
	{
		AppID app_id;
		if (!Table.TryGetValue(name, out app_id) || app_id.StringListID == null)
		{
			return new List<string>();
		}

		return app_id.StringListID;
	}
}
