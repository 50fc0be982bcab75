/*
 * Requests the LevelUp popup at the center location on every level change; because it does not
 * override, it waits behind any popup already showing there.
 */
using UnityEngine;

public class ProgressionUI : MonoBehaviour
{
	private const string LEVEL_UP_POPUP = "LevelUp";

	private PopupManager m_popup_manager;

	/// <summary>
	/// Must be called before any level change, since the listener uses m_popup_manager.
	/// </summary>
	public void init(PopupManager popup_manager)
	{
		m_popup_manager = popup_manager;

		Progression.on_level_change_event += on_level_change_listener;
	}

	private void on_level_change_listener(int current_level, int previous_level)
	{
		m_popup_manager.request_popup(false, PopupManager.PopupLocations.Center, LEVEL_UP_POPUP);
	}
}
