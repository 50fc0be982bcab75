// The settings assets that the game loads from Resources by name: GameTimeTrackingSettings (the play-time trackers)
// and the Google Play Games manager (GCGooglePlayGamesManager, with a blank default player picture); the debug build's
// error display prefab (DebugManagerErrorDisplay); NotificationManagerSettings with the local notifications' prefabs
// (coins full; one, two and three days after the session's start; each offer pack's start and its end coming, by the
// A/B variable of its offer name, as Shop.cs names it; a themed sale's start, its day in progress and its end coming;
// the spin wheel's free spin back); the metrics adapters (MetricsAdapterConfig: the GC metrics
// adapter).
using System.Collections.Generic;
using UnityEngine;

public static class Settings
{
	public static void register()
	{
		GameTimeTrackingSettings game_time = ScriptableObject.CreateInstance<GameTimeTrackingSettings>();
		StartBuilder.set_field(game_time, "m_tracking_data_objects", new List<GameTimeTrackingData>
		{
			tracker<FirstCoinDropTracking>(), tracker<FirstTimeOutOfCoinsTracking>(),
		});
		Resources.register("GameTimeTrackingSettings", game_time);

		GCGooglePlayGamesManager play_games = ScriptableObject.CreateInstance<GCGooglePlayGamesManager>();
		StartBuilder.set_field(play_games, "m_default_user_picture", new Texture2D(64, 64));
		Resources.register(GCGooglePlayGamesManager.GAMES_MANAGER_NAME, play_games);

		StartBuilder.register(ErrorDisplay.ASSET_FILE_NAME, StartBuilder.template(ErrorDisplay.ASSET_FILE_NAME, typeof(ErrorDisplay)));

		MetricsAdapterConfig metrics = ScriptableObject.CreateInstance<MetricsAdapterConfig>();
		StartBuilder.set_field(metrics, "m_metrics_adapters", new List<MetricsAdapterBase> { ScriptableObject.CreateInstance<GCMetricsAdapter>() });
		Resources.register(MetricsAdapterConfig.ASSET_FILE_NAME, metrics);

		NotificationManagerSettings notifications = ScriptableObject.CreateInstance<NotificationManagerSettings>();
		List<GameObject> notification_types = new List<GameObject>();
		List<object[]> rows = new List<object[]>(NOTIFICATIONS);
		foreach (string pack in OFFER_PACKS)
		{
			rows.Add(new object[] { typeof(NotificationOfferPackStart), new object[] { "m_offer_name_leanplum_id", "OfferPack." + pack + ".OfferName" } });
			rows.Add(new object[] { typeof(NotificationOfferPackEnding), new object[] { "m_offer_name_leanplum_id", "OfferPack." + pack + ".OfferName" } });
		}
		foreach (object[] row in rows)
		{
			GameObject notification = StartBuilder.template(((System.Type)row[0]).Name, (System.Type)row[0]);
			StartBuilder.set_fields(notification.GetComponent((System.Type)row[0]), (object[])row[1]);
			notification_types.Add(notification);
		}
		StartBuilder.set_field(notifications, "m_notification_types", notification_types);
		Resources.register(NotificationManagerSettings.ASSET_FILE_NAME, notifications);
	}

	// the local notifications the game schedules (NotificationManagerSettings): kind, its fields and values
	private static readonly object[][] NOTIFICATIONS =
	{
		new object[] { typeof(NotificationMaxRegen), new object[] { "m_random_alert_body_text",
			new[] { "Your coins are full! Come back and drop all {0}.", "{0} coins are ready to drop!" } } },
		new object[] { typeof(NotificationDay), day_notification(1) },
		new object[] { typeof(NotificationDay), day_notification(2) },
		new object[] { typeof(NotificationDay), day_notification(3) },
		new object[] { typeof(NotificationThemedSaleStarted), new object[0] },
		new object[] { typeof(NotificationThemedSaleInProgress), new object[0] },
		new object[] { typeof(NotificationThemedSaleEnding), new object[0] },
		new object[] { typeof(NotificationSpinWheel), new object[0] },
	};

	// the offer packs (Shop.cs) whose start and coming end are notified
	private static readonly string[] OFFER_PACKS = { "StarterPack01", "StarterPack02", "ValuePack01" };

	// a day notification's fields: the days after the session's start, its metric id and its texts, one with a dozer dollar
	private static object[] day_notification(int days)
	{
		System.Type variation = StartBuilder.element_type(typeof(NotificationDay), "m_random_alert_variations");
		System.Array variations = System.Array.CreateInstance(variation, 2);
		variations.SetValue(StartBuilder.value(variation, "m_alert_body", "Your coins are waiting! Come back to {0}.", "m_does_reward_dozer_dollar", false), 0);
		variations.SetValue(StartBuilder.value(variation, "m_alert_body", "Come back for a free {0}!", "m_does_reward_dozer_dollar", true), 1);
		return new object[] { "m_num_days_from_now", days, "m_metric_id", "Day" + days, "m_random_alert_variations", variations };
	}

	private static T tracker<T>() where T : GameTimeTrackingData
	{
		return StartBuilder.template(typeof(T).Name, typeof(T)).GetComponent<T>();
	}
}
