using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class GameTimeTrackingSettings : ScriptableObject
{
	#region Constants

	private const string GAME_TIME_TRACKING_SETTINGS_PATH = "Assets/Resources/GameTimeTrackingSettings.asset";
	private const string GAME_TIME_TRACKING_SETTINGS_FILENAME = "GameTimeTrackingSettings";

	#endregion

	#region Members

	[SerializeField] private List<GameTimeTrackingData> m_tracking_data_objects;

	#endregion

	#region Static Methods

	private static GameTimeTrackingSettings s_instance = null;

	public static GameTimeTrackingSettings Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = Resources.Load(GAME_TIME_TRACKING_SETTINGS_FILENAME) 
					as GameTimeTrackingSettings;

				if(s_instance == null)
				{
#if UNITY_EDITOR
		            // If not found, autocreate the asset object.
					s_instance = CreateInstance<GameTimeTrackingSettings>();
		            AssetDatabase.CreateAsset(s_instance, GAME_TIME_TRACKING_SETTINGS_PATH);
		            AssetDatabase.SaveAssets();
		            EditorUtility.FocusProjectWindow();
		            Selection.activeObject = s_instance;
#endif
				}
			}

			return s_instance;
		}
	}

	#endregion

	#region Properties

	public List<GameTimeTrackingData> TrackingDataObjects
	{
		get
		{
			return m_tracking_data_objects;
		}
	}

	#endregion
}
