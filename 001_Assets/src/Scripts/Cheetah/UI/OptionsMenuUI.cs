/*
 * Places the options buttons at fixed inspector positions. Awake lists the notifications and
 * vibration buttons plus whichever platform buttons apply and destroys the rest; setup_layout then
 * assigns positions by list order and count. editor_preview_layout rebuilds the same list from
 * whichever buttons are active, for previewing in the editor.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

public class OptionsMenuUI : MonoBehaviour
{
    // This layout will cause all buttons to be laid out in the right spots and to 
	// be positioned next to each other every time you play the game.
	
	[SerializeField] private GameObject m_notifications_button = null;
	[SerializeField] private GameObject m_vibration_button = null;
	[SerializeField] private GameObject m_more_games_button = null;
	[SerializeField] private GameObject m_game_center_button = null;
	[SerializeField] private GameObject m_google_play_games_button = null;
	
	[SerializeField] private Vector3 m_top_left_button_position = default(Vector3);
	[SerializeField] private Vector3 m_top_center_button_position = default(Vector3);
	[SerializeField] private Vector3 m_top_right_button_position = default(Vector3);
	[SerializeField] private Vector3 m_bottom_left_button_position = default(Vector3);
	[SerializeField] private Vector3 m_bottom_center_button_position = default(Vector3);
	[SerializeField] private Vector3 m_bottom_right_button_position = default(Vector3);

	private List<GameObject> m_buttons = new List<GameObject>();

	// Used for testing only.
	[Conditional("UNITY_EDITOR")]
	public void editor_preview_layout()
	{
		// Clear first: without it each preview appends again, the count passes four, and only the
		// first two buttons are positioned.
		m_buttons.Clear();
		
		m_buttons.Add(m_notifications_button);
		m_buttons.Add(m_vibration_button);
		
		if (m_more_games_button.activeInHierarchy)
		{
			m_buttons.Add(m_more_games_button);
		}

		// Only one of game center or Google Play games is listed; if both are active, game center
		// wins.
		if (m_game_center_button.activeInHierarchy)
		{
			m_buttons.Add(m_game_center_button);
		}
		else if (m_google_play_games_button.activeInHierarchy)
		{
			m_buttons.Add(m_google_play_games_button);
		}

		setup_layout();
	}
	
	private void setup_layout()
	{
		if (!MathHelper.within_inclusive(m_buttons.Count, 2, 4))
		{
		}
		
		// Two buttons stack in the center column; three fill top left, top right and bottom
		// center; four fill the corners.
		if (m_buttons.Count == 2)
		{
			m_buttons[0].transform.localPosition = m_top_center_button_position;
			m_buttons[1].transform.localPosition = m_bottom_center_button_position;
		}
		else
		{
			m_buttons[0].transform.localPosition = m_top_left_button_position;
			m_buttons[1].transform.localPosition = m_top_right_button_position;
			
			if (m_buttons.Count == 3)
			{
				m_buttons[2].transform.localPosition = m_bottom_center_button_position;
			}
			else if (m_buttons.Count == 4)
			{
				m_buttons[2].transform.localPosition = m_bottom_left_button_position;
				m_buttons[3].transform.localPosition = m_bottom_right_button_position;
			}
		}
	}

	private void Awake()
	{
		m_buttons.Add(m_notifications_button);
		m_buttons.Add(m_vibration_button);

		// On Amazon the more games button is destroyed and left out of the list, so it takes no
		// slot.
		if (Platforms.IsAmazon)
		{
			Destroy(m_more_games_button);
		}
		else
		{
			m_buttons.Add(m_more_games_button);
		}
		
		// Game center needs vanilla iOS and Google Play games needs non-Amazon Haunted Android, so
		// at most one of them is listed.
		if (Platforms.platform == Platform.IOS && Platforms.IsVanilla)
		{
			m_buttons.Add(m_game_center_button);
		}
		else
		{
			Destroy(m_game_center_button);
		}
		
		if (Platforms.platform == Platform.ANDROID && !Platforms.IsAmazon && Platforms.IsHaunted)
		{
			m_buttons.Add(m_google_play_games_button);
		}
		else
		{
			Destroy(m_google_play_games_button);
		}
		
		// Example: a non-Amazon vanilla iOS build lists notifications, vibration, more games and
		// game center, giving four buttons at the four corner positions.
		setup_layout();
	}
}
