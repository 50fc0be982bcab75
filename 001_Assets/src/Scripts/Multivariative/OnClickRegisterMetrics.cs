/*
 * Relays a click on this object to the static on_click_event delegate, passing the serialized
 * event name, two subtype strings, type and button id. Nothing is sent when no handler is
 * assigned.
 */
using UnityEngine;

public class OnClickRegisterMetrics : MonoBehaviour
{
    private const string DEFAULT_EVENT_NAME = "Pressed";
    private const string DEFAULT_ON_CLICK_SUBTYPE_2 = "Dialogs";
    private const string DEFAULT_ON_CLICK_SUBTYPE_3 = "";

    [SerializeField]
    string m_event_name = DEFAULT_EVENT_NAME;

    [SerializeField]
    string on_click_subtype_2 = DEFAULT_ON_CLICK_SUBTYPE_2;

    [SerializeField]
    string on_click_subtype_3 = DEFAULT_ON_CLICK_SUBTYPE_3;    

    [SerializeField]
    string m_type = string.Empty;

    [SerializeField]
    string m_button_id = string.Empty;

    public delegate void OnClickDelegate(string event_name, string secondary_key, string tertiary_key, string type, string button_id);
    
    /// <summary>
    /// A public static delegate field rather than an event, so any code can invoke it or replace
    /// it, and assigning with = drops earlier handlers.
    /// </summary>
    public static OnClickDelegate on_click_event = null;

    void Awake()
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_event_name))
        {
            Debug.LogError("event_name is invalid!", this);
        }
    }

	void OnClick()
	{
		if (on_click_event != null)
		{
            on_click_event(m_event_name, on_click_subtype_2, on_click_subtype_3, m_type, m_button_id);
		}
	}
}
