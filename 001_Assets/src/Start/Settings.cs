// The settings assets that the game loads from Resources by name: GameTimeTrackingSettings (the play-time trackers)
// and the Google Play Games manager (GCGooglePlayGamesManager, with a blank default player picture); the debug build's
// error display prefab (DebugManagerErrorDisplay); the metrics adapters (MetricsAdapterConfig: the GC metrics adapter).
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
	}

	private static T tracker<T>() where T : GameTimeTrackingData
	{
		return StartBuilder.template(typeof(T).Name, typeof(T)).GetComponent<T>();
	}
}
