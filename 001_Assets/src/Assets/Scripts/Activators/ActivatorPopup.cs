using UnityEngine;

/// <summary>
/// Activates a popup somewhere on the screen.
/// </summary>
public class ActivatorPopup : Activator
{
    [SerializeField] PopupManager.PopupLocations m_spawn_location;
    [SerializeField] string m_popup_name = string.Empty;
    [SerializeField] string m_popup_style = string.Empty;
    [SerializeField] private bool m_override_queue = true;
    /// <summary>
    /// Shared by every popup activator. init must run before any activate.
    /// </summary>
    private static PopupManager s_popup_manager = null;


    /// <summary>
    /// Verifies that things are setup properly.
    /// </summary>
    protected override void validity_checks()
    {
        if (m_popup_name == null)
        {
        }
    }

    /// <summary>
    /// Initializes this activator.
    /// </summary>
    public static void init(PopupManager popup_manager)
    {
        s_popup_manager = popup_manager;
    }

    /// <summary>
    /// Requests the popup.
    /// </summary>
    protected override void activate()
    {
        // Throws a null reference if init has not been called yet.
        s_popup_manager.request_popup(m_override_queue, m_spawn_location, m_popup_name, m_popup_style);
    }
}
