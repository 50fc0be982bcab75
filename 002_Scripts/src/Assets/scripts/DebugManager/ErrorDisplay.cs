/*
 * Shows Unity log messages, and on devices DebugManager log events, as an on-screen banner in
 * debug builds. initialize must run first to subscribe the handlers and, when file output is on,
 * to write a session header. Each accepted message is appended to a log file, then replaces the
 * banner text unless an error is already showing. OnGUI draws the banner as a full-width button
 * that clears it once the dismiss delay has passed.
 */
using UnityEngine;
using System.Collections;

public class ErrorDisplay : MonoBehaviour
{
	public const string ASSET_FILE_NAME = "DebugManagerErrorDisplay";
	public const string ASSET_DIRECTORY_PATH = "Assets/Resources/";
	public const string ASSET_FILE_PATH = "Assets/Resources/DebugManagerErrorDisplay.prefab";
	public const string LOG_FILE_NAME = "GCErrorDisplay_Log.txt";


	private const string DISMISSABLE_DELAY_COROUTINE_NAME = "ErrorDisplayDismissable";

	private const float BANNER_HEIGHT = 80.0f;
	private const float BANNER_WIDTH = 512.0f;
	private const float FONT_SIZE_PER_PIXEL = 0.019f;


	/// <summary>
	/// Substrings that suppress a message entirely, both from the file and from the banner.
	/// </summary>
	[SerializeField] private string[] m_whitelist = null;

	[SerializeField] private Color m_text_color = Color.white;
	/// <summary>
	/// A negative delay makes the banner impossible to dismiss, because the delay coroutine exits
	/// without setting the dismissable flag.
	/// </summary>
	[SerializeField] private float m_error_dismissable_delay = -1.0f;
	[SerializeField] private Color m_error_background_color = new Color(1.0f, 0.0f, 0.0f, 0.78f);
	[SerializeField] private float m_warning_dismissable_delay = 1.0f;
	[SerializeField] private Color m_warning_background_color = new Color(1.0f, 0.686f, 0.0f, 0.78f);
	[SerializeField] private bool m_show_warnings = false;
	[SerializeField] private bool m_pause_editor_on_warning = false;

	[SerializeField] private bool m_output_to_file = true;

	private static ErrorDisplay s_instance = null;
	public static ErrorDisplay Instance
	{
		get
		{
			// Looks for an object with the prefab's name in the scene first, and only otherwise
			// instantiates the prefab from Resources. It renames the copy so that a later Find
			// matches it. DontDestroyOnLoad keeps it alive across scene loads.
			if (s_instance == null)
			{
				// Find existing instance.
				GameObject instance_holder = GameObject.Find(ASSET_FILE_NAME);
				
				// Create new instance.
				if (instance_holder == null)
				{
					UnityEngine.Object instance_obj = Resources.Load(ASSET_FILE_NAME);
					instance_holder = Instantiate(original:instance_obj) as GameObject;
					instance_holder.name = ASSET_FILE_NAME;
				}
				
				s_instance = instance_holder.GetComponent<ErrorDisplay>();
				
				DontDestroyOnLoad(instance_holder);
			}
			
			return s_instance;
		}
	}

	private Texture2D m_warning_background = null;
	private Texture2D m_error_background = null;

	private LogLevel m_error_log_level = LogLevel.LogNone;
	private string m_current_text = string.Empty;
	private bool m_display_dismissable = false;

	private GUIStyle m_gui_style = new GUIStyle();	// Not serializable.

	public void initialize()
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}

		m_gui_style.wordWrap = true;
		// Scales the text by the longer screen side; for example, a 1920x1080 screen gives
		// floor(1920 * 0.019) = 36.
		m_gui_style.fontSize = Mathf.FloorToInt(Mathf.Max(Screen.height, Screen.width) * FONT_SIZE_PER_PIXEL);
		m_gui_style.alignment = TextAnchor.LowerLeft;
		m_gui_style.normal.textColor = m_text_color;

		// Listen for log messages.
		Application.logMessageReceived += handle_log;

		// .NET way (only on devices).
		if (!Application.isEditor)
		{
			DebugManager.OnLogEvent += on_debug_log_listener;
		}
		// No need to dump to file if running inside unity editor.
		else
		{
			// Overrides the serialized setting, so the editor never writes the log file.
			m_output_to_file = false;
		}

		if (m_output_to_file)
		{
			string saveDir = get_save_file_directory();
			if (!System.IO.Directory.Exists(saveDir))
			{
				System.IO.Directory.CreateDirectory(saveDir);
			}

			// A dated header is appended on every initialize, which separates runs within the same
			// file.
			string header = "//===========================================================================\n"
				+ System.DateTime.Now.ToShortDateString() + "_" + System.DateTime.Now.ToShortTimeString() + "\n"
				+ "//===========================================================================\n";
			try
			{
				System.IO.File.AppendAllText(saveDir + "/" + get_save_file_name(), header);
			}
			// This was an error log writing error.
			catch (System.Exception) { }
		}
	}

	#region .NET log handling
	private void on_debug_log_listener(LogLevel log_level, string message)
	{
		// Debug and None levels are dropped. Warnings pass only when m_show_warnings is set.
		if (log_level == LogLevel.LogNone || log_level == LogLevel.LogDebug)
		{
			return;
		}
		else if (log_level == LogLevel.LogWarning && !m_show_warnings)
		{
			return;
		}

		debug_display_error(log_level, message);
	}
	#endregion //.NET/Unity log handling

	#region UNITY log handling
	private void handle_log(string message, string stack_trace, LogType log_type)
	{
		if (log_type == LogType.Log)
		{
			return;
		}

		if (log_type == LogType.Warning && !m_show_warnings)
		{
			return;
		}

		// Unity messages carry their stack trace, so the banner and the file show it below the
		// message.
		debug_display_error(log_type, message + "\n\n" + stack_trace);
	}

	private void debug_display_error(LogType log_type, string error_message)
	{
		// Maps Unity log types onto LogLevel so both log sources share one display path;
		// error-like types all become LogError.
		LogLevel log_level = LogLevel.LogError;
		switch (log_type)
		{
			case LogType.Error:
			case LogType.Assert:
			case LogType.Exception:
			{
				log_level = LogLevel.LogError;
			}
			break;
			case LogType.Warning:
			{
				log_level = LogLevel.LogWarning;
			}
			break;
			case LogType.Log:
			{
				log_level = LogLevel.LogVerbose;
			}
			break;
		}

		debug_display_error(log_level, error_message);

	}
	#endregion //Unity log handling

	private void debug_display_error(LogLevel log_level, string error_message)
	{
		// Don't show this in editor.
		if (!Application.isPlaying || log_level == LogLevel.LogNone)
		{
			return;
		}

		if (is_whitelisted(error_message))
		{
			return;
		}

		// Output errors to file.
		if (m_output_to_file)
		{
			string separator = "\n\n//========================================\n\n";
			try
			{
				// Write failures are swallowed, so the log file cannot raise a further error that
				// would re-enter this handler.
				System.IO.File.AppendAllText(get_save_file_directory() + "/" + get_save_file_name(), error_message + separator);
			}
			// This was an error log writing error, just ignore it.
			catch (System.Exception) { }
		}

		// Errors don't get replaced by warnings.
		if (m_error_log_level != LogLevel.LogNone && log_level < m_error_log_level)
		{
			return;
		}

		// Replace any current message (unless the old message is an error and the new one a warning.
		m_error_log_level = log_level;
		m_current_text = error_message;

		// Each accepted message restarts the dismiss delay, using the error delay for errors and
		// the warning delay otherwise.
		m_display_dismissable = false;
		StartCoroutine(dismissable_delay_coroutine((m_error_log_level == LogLevel.LogError) ? m_error_dismissable_delay : m_warning_dismissable_delay));

		if (Application.isEditor)
		{
			// Pauses the editor on errors always, but on warnings only when
			// m_pause_editor_on_warning is set.
			if (m_error_log_level != LogLevel.LogWarning || m_pause_editor_on_warning)
			{
				Debug.Break();
			}
		}
	}

	/// <summary>
	/// Checks if the message is in the whitelist and shouldn't be set to be reported.
	/// </summary>
	/// <returns><c>true</c>, if whitelisted, <c>false</c> otherwise.</returns>
	/// <param name="message">Message.</param>
	public bool is_whitelisted(string message)
	{
		foreach (string key in m_whitelist)
		{
			// Plain substring test, so an entry matching anywhere in the message, stack trace
			// included, whitelists it.
			if (message.Contains(key))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Do UI with OnGUI to make it easier.
	/// </summary>
	private void OnGUI()
	{
		if (string.IsNullOrEmpty(m_current_text))
		{
			return;
		}

		if (m_gui_style == null)
		{
			return;
		}

		m_gui_style.normal.background = (m_error_log_level == LogLevel.LogError) ? get_error_background() : get_warning_background();

		// The height comes from the text word-wrapped at full screen width. Subtracting it from
		// the screen height pins the banner to the bottom edge.
		float height = m_gui_style.CalcHeight(new GUIContent(m_current_text), Screen.width);
		float y = Screen.height - height;

		// Take into account the banner's height, if it's visible.
		if (AdSystem.BannerVisible && AdSystem.BannerPosition == GCAdPosition.GCAdPosition_Top)
		{
			// Applies the banner's 80:512 ratio to the screen width; for example, a width of 1024
			// moves the banner up by 160 pixels.
			y -= (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
		}

		if (GUI.Button(new Rect(0.0f, y, Screen.width, height), m_current_text, m_gui_style))
		{
			dismiss_tapped();
		}
	}

	#region Background texture
	private Texture2D get_warning_background()
	{
		if (m_warning_background == null)
		{
			m_warning_background = make_colored_texture(m_warning_background_color);
		}
		return m_warning_background;
	}
	
	private Texture2D get_error_background()
	{
		if (m_error_background == null)
		{
			m_error_background = make_colored_texture(m_error_background_color);
		}
		return m_error_background;
	}
	
	private Texture2D make_colored_texture(Color color)
	{
		Color[] colors = new Color[4];
		for(int i = 0; i < colors.Length; i++)
		{
			colors[i] = color;
		}
		
		// A 2x2 single-colour texture, which the style stretches over the whole button.
		Texture2D background = new Texture2D(2, 2);
		background.SetPixels(colors);
		background.Apply();
		
		return background;
	}
	#endregion //Background texture

	private IEnumerator dismissable_delay_coroutine(float seconds)
	{
		// -1 meaning can't dismiss.
		if (seconds < 0.0f)
		{
			yield break;
		}

		yield return new WaitForSeconds(seconds);
		m_display_dismissable = true;
	}

	private void dismiss_tapped()
	{
		if (!m_display_dismissable)
		{
			return;
		}

		// Clearing the text hides the banner, since OnGUI returns on empty text. Resetting the
		// level lets the next warning show again.
		m_current_text = string.Empty;
		m_error_log_level = LogLevel.LogNone;
	}

	#region File IO
	public static string get_save_file_directory()
	{
		// The log lives in external storage, unlike the metrics cache.
		return DeviceUtilities.get_external_storage_path();
	}

	public static string get_save_file_name()
	{
		return LOG_FILE_NAME;
	}
	#endregion
}
