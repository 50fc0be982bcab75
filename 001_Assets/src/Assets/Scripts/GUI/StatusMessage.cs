/*
 * Shows one timed status line through a static entry point bound to the last StatusMessage to run
 * Awake. The text is a SmartValue named "StatusText" exposed through this component's named value
 * registry. Timing and ellipsis state are static, so only one display loop runs at a time and
 * later calls retarget it. pause holds a loop that has not yet begun counting and restarts its
 * timer on resume.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class StatusMessage : MonoBehaviour, ICDNamedValueRegistry
{
	#region Public Constants
	public const string NO_INTERNET_MESSAGE = "Internet Connection Required";
	public const string BILLING_NOT_SUPPORTED_TEXT = "Billing is not supported on this device.";
	public const string PLAYHAVEN_NOT_SUPPORTED_TEXT = "This feature is not supported.";
	public const string PURCHASED_CANCELLED_TEXT = "Purchase Cancelled";
	public const string IAP_VALIDATION_FAILED_TEXT = "The product receipt was invalid.";
	public const string GAME_CENTER_TOGGLE_TEXT = "Restart for this setting to take effect.";
	public const string STORE_IS_BUSY_TEXT = "The store is busy. Please try again.";
    public const string NO_GOOGLE_PLAY_GAMES_TEXT = "Unable to connect to Google Play Games.";
	public const float STORE_IS_BUSY_MESSAGE_DURATION = 5f;
	public const float BILLING_NOT_SUPPORTED_DURATION = 5f;

	#endregion

	#region Private Constants
	private const string CONNECTING_TEXT = "Connecting...";
	private const string PERIOD_TEXT = ".";
	private const float DEFAULT_MESSAGE_DURATION = 3f;
	private const float IAP_CONNECTING_MESSAGE_DURATION = 5f;
	private const float TIME_BETWEEN_ELLIPSIS = 0.2f;
	private const int MAX_ELLIPSIS_MARKS = 5;
    #endregion

	GameObject m_game_object;
	/// <summary>
	/// Holds m_text so other code can look it up by name through the ICDNamedValueRegistry methods
	/// below.
	/// </summary>
	CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

	static bool s_show_message_coroutine_active;
	static float s_show_message_start_time;
	static float s_message_duration;
	static bool s_animate_ellipsis;
	static bool s_paused;

	private static StatusMessage s_instance = null;

	#region CDNamedValueRegistry interface methods

    void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
    {
        m_named_values.register_value(name, value_in);
    }

    CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
    {
        return m_named_values.get_named_value(name);
    }

    T ICDNamedValueRegistry.get_named_value<T>(string name)
    {
        return m_named_values.get_named_value<T>(name);
    }

    void ICDNamedValueRegistry.output_debug_info()
    {
        m_named_values.output_debug_info();
    }

    #endregion

    protected SmartValue<string> m_text;

    void Awake()
	{
		// The newest instance replaces any earlier one as the target of show_message; the object
		// starts hidden until a message is shown.
		s_instance = this;
		m_game_object = gameObject;
		m_game_object.SetActive(false);

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.enabled = true;
		}

		m_text = new SmartValue<string>("StatusText");
		m_named_values.register_value(m_text.Name, m_text);
    }

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
	}

	public static void show_connecting_message()
	{
		show_message(CONNECTING_TEXT, IAP_CONNECTING_MESSAGE_DURATION, true);
	}

	public static void show_message(string message, float message_duration = DEFAULT_MESSAGE_DURATION, bool ellipsis_animation = false, bool animate_ellipsis = false)
	{
		// If we don't have a StatusMessage instance, don't show the message
		if (s_instance == null)
		{
			// Without an instance the message is dropped silently.
			return;
		}

		s_instance.show_message_internal(message, message_duration, animate_ellipsis);
	}

	private void show_message_internal(string message, float message_duration, bool animate_ellipsis)
	{
		m_game_object.SetActive(true);
		StartCoroutine(show_message_coroutine(message, message_duration, animate_ellipsis));
	}

	private IEnumerator show_message_coroutine(string message, float message_duration, bool animate_ellipsis)
	{
		// An empty message or a duration of zero or less ends this coroutine without changing the
		// text or timer.
		if (string.IsNullOrEmpty(message) || message_duration <= 0f)
		{
			yield break;
		}

		m_text.Value = message;
		s_show_message_start_time = Time.time;
		s_message_duration = message_duration;
		s_animate_ellipsis = animate_ellipsis;

		// If a message is currently being shown, we just update the message to display and let the currently active coroutine handle showing the new message
		if (s_show_message_coroutine_active)
		{
			yield break;
		}

		float time_of_last_ellipsis = 0;
		int num_of_ellipsis_periods = 0;
		s_show_message_coroutine_active = true;

        // Pausing is checked only here, before counting begins; a pause set later does not stop a
        // loop that is already running.
        while (s_paused)
        {
            yield return new WaitForEndOfFrame();
        }

        while (Time.time - s_show_message_start_time < s_message_duration)
		{
			yield return new WaitForEndOfFrame();

			// Every 0.2 seconds a period is appended; once the count exceeds MAX_ELLIPSIS_MARKS,
			// after six periods, the text resets to the message.
			if (s_animate_ellipsis && (time_of_last_ellipsis + TIME_BETWEEN_ELLIPSIS < Time.time))
			{
				if (num_of_ellipsis_periods > MAX_ELLIPSIS_MARKS)
				{
					m_text.Value = message;
					num_of_ellipsis_periods = 0;
				}
				else
				{
					m_text.Value += PERIOD_TEXT;
					num_of_ellipsis_periods += 1;
				}

				time_of_last_ellipsis = Time.time;
			}
		}

		// Clears the text and the active flag before hiding, so the next call starts a fresh loop.
		m_text.Value = string.Empty;
		s_show_message_coroutine_active = false;
		m_game_object.SetActive(false);
	}

	public static void pause(bool should_pause)
	{
		if (!should_pause)
		{
			// Resuming restarts the timer, so the full duration counts from the unpause.
			s_show_message_start_time = Time.time;
		}

		s_paused = should_pause;
	}
}
