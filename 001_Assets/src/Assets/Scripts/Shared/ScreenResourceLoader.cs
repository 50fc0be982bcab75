/*
 * Loads and unloads screen resources as the menu screen changes. Awake subscribes to the menu's
 * pre-change event. On each change, the listener toggles a shared background, closes or unloads
 * whatever was opened for the outgoing screen, then opens or loads the incoming screen's resource
 * and records it in the active-screen map. Dialog entries go through the dialog manager set by
 * set_handlers, and other entries load and unload directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ScreenResourceLoader : MonoBehaviour
{
    /// <summary>
    /// One inspector entry that maps a screen to either a prebuilt loader or a resource id to build
    /// one from, optionally tied to one machine and flagged as a dialog.
    /// </summary>
    [Serializable]
    private class ScreenResourceData
    {
        [SerializeField] ScreenType m_screen;
        [SerializeField] Legacy.ResourceManager.ResourceId m_resource_id;
        [SerializeField] ResourceLoader m_or_resource_loader;

        [SerializeField] string m_machine_id;

        [SerializeField] bool m_is_dialog;

        public ScreenType Screen { get { return m_screen; } }
        public Legacy.ResourceManager.ResourceId ResourceId { get { return m_resource_id; } }
        public ResourceLoader ResourceLoader { get { return m_or_resource_loader; } }
        public string MachineId { get { return m_machine_id; } }
        public bool IsDialog { get { return m_is_dialog; } }
    }

    [SerializeField] Transform m_screen_parent;
    [SerializeField] ScreenResourceData[] m_screen_resource_data;
    [SerializeField] GameObject m_default_screen_background;
    /// <summary>
    /// Screens that show the default background; every other screen hides it.
    /// </summary>
    [SerializeField] ScreenType[] m_default_background_screens;

    /// <summary>
    /// The loader opened for each screen; an entry is removed when its screen is left and added
    /// when a screen is entered.
    /// </summary>
    Dictionary<ScreenType, ResourceLoader> m_active_screens = new Dictionary<ScreenType, ResourceLoader>();

    private static DialogManager s_dialog_manager = null;

    private void Awake()
    {
        Menus.on_before_screen_change_event += on_before_screen_change_listener;
    }

    public static void set_handlers(DialogManager dialog_manager)
    {
        s_dialog_manager = dialog_manager;
    }

    /// <summary>
    /// Compiled only in editor builds; logs entries whose screen is INVALID or whose numeric value
    /// is not a defined ScreenType member.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (m_screen_parent == null)
        {
            Debug.LogError("m_screen_parent is null!", this);
        }

        if (!Utility.validity_check_array(m_screen_resource_data, this))
        {
            Debug.LogError("m_screen_resource_data is invalid.", this);
        }

        ScreenType[] screen_values = System.Enum.GetValues(typeof (ScreenType)) as ScreenType[];
        for (int i = 0; i < m_screen_resource_data.Length; ++i)
        {
            if (m_screen_resource_data[i].Screen == ScreenType.INVALID)
            {
                Debug.LogError("m_screen_resource_data[" + i + "].Screen is invalid", this);
            }
            else if (!screen_values.Any(x => x == m_screen_resource_data[i].Screen))
            {
                Debug.LogError("m_screen_resource_data[" + i + "].Screen has a deprecated value of "
                    + (int)m_screen_resource_data[i].Screen, this);
            }
        }
    }

    /// <summary>
    /// Returns the first entry for the screen that either names no machine or names the current
    /// one, so array order decides between a generic entry and a machine-specific one; returns null
    /// when none match.
    /// </summary>
    ScreenResourceData get_data_from_type(ScreenType screen_type)
    {
        for (int i = 0; i < m_screen_resource_data.Length; ++i)
        {
            ScreenResourceData data = m_screen_resource_data[i];
            if (data.Screen == screen_type)
            {
                if (string.IsNullOrEmpty(data.MachineId) || data.MachineId == MachineProxy.CurrentMachineIdentifier)
                {
                    return data;
                }
            }
        }
        return null;

    }

    void on_before_screen_change_listener(
        ScreenType screen_before_change,
        ScreenType screen_after_change,
        bool forced_transition)
    {
        List<ScreenType> types_to_cleanup = new List<ScreenType>();

        // Update background immediately
        if (m_default_screen_background != null)
        {
            // The background switches before any resource work, and only when a background object
            // is assigned.
            bool activate_background = false;
            foreach (ScreenType screen_type in m_default_background_screens)
            {
                if (screen_type == screen_after_change)
                {
                    activate_background = true;
                    break;
                }
            }
            m_default_screen_background.SetActive(activate_background);
        }

        // The outgoing entry is looked up only to choose between closing a dialog and unloading;
        // if none matches the current machine, the map entry for that screen stays.
        ScreenResourceData data_before = get_data_from_type(screen_before_change);
        if (data_before != null)
        {
            foreach (var active_screen in m_active_screens)
            {
                if (active_screen.Key == screen_before_change)
                {
                    // A dialog is closed through the dialog manager using the loader's cached
                    // resource, and this is skipped when either is null.
                    if (data_before.IsDialog)
                    {
                        if (active_screen.Value != null && active_screen.Value.CachedResource != null)
                        {
                            s_dialog_manager.close(active_screen.Value.CachedResource);
                        }
                    }
                    else
                    {
                        active_screen.Value.unload();
                    }

                    types_to_cleanup.Add(active_screen.Key);
                    break;
                }
            }
        }
        for (int i = 0; i < types_to_cleanup.Count; ++i)
        {
            m_active_screens.Remove(types_to_cleanup[i]);
        }

        ScreenResourceData data_after = get_data_from_type(screen_after_change);
        if (data_after != null)
        {
            // A prebuilt loader from the entry is used as it is; otherwise a new loader named
            // after the resource id is created under the screen parent and given that id.
            var loader = data_after.ResourceLoader;
            if (loader == null)
            {
                loader = ResourceLoader.create_new_loader(data_after.ResourceId.ToString(), m_screen_parent.gameObject);
                loader.ResourceId = data_after.ResourceId;
            }

            if (loader != null)
            {
                if (data_after.IsDialog)
                {
                    s_dialog_manager.open_from_loader(loader);
                }
                else
                {
                    loader.load();
                }
                // Dictionary.Add throws when the screen is already recorded, so each screen's
                // entry must be removed before that screen is entered again.
                m_active_screens.Add(data_after.Screen, loader);
            }
        }
    }
}
