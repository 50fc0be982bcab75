using UnityEngine;
using System;

/// <summary>
/// Attach this script to a GameObject with a collider to create a button that will invoke an action when pressed/released.
/// </summary>
public class UIButtonAction : MonoBehaviour {
    /// <summary>
    /// Event fired when the button is clicked
    /// </summary>
	public event Action m_button_action;

    /// Called to notify the button it was clicked.
	void OnClick() {
		// Unity messages can still reach a disabled component, so this check is what makes
		// disabling the script mute the button.
		if (enabled) {
			// Fire the event
			if (m_button_action != null) {
				m_button_action();
			}
		}
	}
}
