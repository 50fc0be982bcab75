using System;
using UnityEngine;

/// <summary>
/// ScriptableObject representation of the AppInfo file that holds version, revision, and platform information.  This
/// object will be initialized via a static call to AppInfo.Instance from within our Builder script.
/// </summary>
public class AppInfo : ScriptableObject
{
    public const string APP_INFO_PATH = "Assets/Resources/AppInfo.asset";
    public const string APP_INFO_FILENAME = "AppInfo";

    [SerializeField] private float m_version;
    [SerializeField] private string m_version_string;
    [SerializeField] private int m_revision;
    [SerializeField] private string m_revision_string;
    [SerializeField] private string m_build_suffix;

    private static AppInfo s_instance = null;
    public static AppInfo Instance
    {
        get
        {
            // Loads by APP_INFO_FILENAME, not APP_INFO_PATH, so the asset must sit directly under
            // a Resources folder. A missing asset or one of another type leaves null, and the load
            // is retried on the next access.
            if(s_instance == null)
            {
                s_instance = Resources.Load(APP_INFO_FILENAME) as AppInfo;
            }

            return s_instance;
        }

        // No setter needed, the AppInfo file is created via the Builder App with all data loaded
    }

    // Getters for App Info properties
    public float Version { get { return m_version; } }
    public string VersionString { get { return m_version_string; } }
    public int Revision { get { return m_revision; } }
    public string RevisionString { get { return m_revision_string; } }
    public string BuildSuffix { get { return m_build_suffix; } }
}
