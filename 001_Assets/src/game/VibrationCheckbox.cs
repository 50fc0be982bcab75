using UnityEngine;

/// <summary>
/// Widget for toggling whether or not vibration is enabled.
/// Likely attached to a UIToggle but does not have to be.
/// </summary>
[RequireComponent(typeof(UIToggle))]
public class VibrationCheckbox : MonoBehaviour
{
    /// <summary>
    /// The checkbox component the widget is attached to. Likely a UIToggle.
    /// </summary>
    private UIToggle m_checkbox;

	/// <summary>
	/// Unity Start()
	/// </summary>
	private void Start()
	{
        // The toggle is inverted: checked means vibration off. With nothing saved, vibration
        // defaults to on, so the box starts unchecked.
        m_checkbox = GetComponent<UIToggle>();

		// The value in the save file and the checkbox state does not necessarily match
		// because at the time of creation for the checkbox the save data has not
		// loaded yet.
		m_checkbox.value = !PlayerPrefHelper.load_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VibrationEnabled), true);
		// The listener is registered after the saved state is applied, so it handles later
		// changes.
		EventDelegate.Add(m_checkbox.onChange, on_checkbox_changed_listener);
	}

	private void on_checkbox_changed_listener()
	{
		// Store the inverse of the checkbox, matching the inverted load in Start.
		Utility.VibrationEnabled = !UIToggle.current.value;
		PlayerPrefHelper.save_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VibrationEnabled), Utility.VibrationEnabled);
	}
}
