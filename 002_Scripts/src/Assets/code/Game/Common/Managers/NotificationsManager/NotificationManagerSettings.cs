using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The notification kinds of the build: prefabs each holding a Notification, in the settings asset
/// Resources/NotificationManagerSettings (null when the build has none).
/// </summary>
public class NotificationManagerSettings : ScriptableObject
{
	public const string ASSET_FILE_NAME = "NotificationManagerSettings";

	private static NotificationManagerSettings s_instance = null;

	[SerializeField]
	private List<GameObject> m_notification_types = new List<GameObject>();

	public static NotificationManagerSettings Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Resources.Load(ASSET_FILE_NAME) as NotificationManagerSettings;
			}
			return s_instance;
		}
	}

	public List<GameObject> NotificationTypes
	{
		get { return m_notification_types; }
	}
}
