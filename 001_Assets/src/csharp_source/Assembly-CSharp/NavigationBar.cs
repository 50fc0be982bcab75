/*
 * Hides the navigation bar while a puzzle board is shown and restores it when that board hides,
 * and forwards named-value lookups to a private registry.
 */
using UnityEngine;

public class NavigationBar : MonoBehaviour, ICDNamedValueRegistry
{
	private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
	
	void ICDNamedValueRegistry.register_value( string name, CDNamedValue value_in ) { m_named_values.register_value( name, value_in ); }
	CDNamedValue ICDNamedValueRegistry.get_named_value( string name ) { return m_named_values.get_named_value( name ); }
	T ICDNamedValueRegistry.get_named_value<T>(string name) { return m_named_values.get_named_value<T>(name); }
	void ICDNamedValueRegistry.output_debug_info() { m_named_values.output_debug_info(); }

	private void Awake()
	{
		PuzzleBoardUI.on_puzzle_board_showing_event += on_puzzle_board_showing_listener;
	}

	/// <summary>
	/// Acts only when the bar is active and the event reports no puzzle boards. The hide listener
	/// is subscribed only here, so the bar is re-enabled only if this method hid it.
	/// </summary>
	private void on_puzzle_board_showing_listener(bool contains_puzzle_boards)
	{
		//Track if navbar disabled cause of puzzle board
		//Only disable if navbar visible, dont do nothing if navbar disabled or modal hud appears
		if (gameObject.activeSelf && !contains_puzzle_boards)
		{
			PuzzleBoardUI.on_puzzle_board_hiding_event += on_puzzle_board_hiding_listener;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unsubscribes itself before re-enabling, so one hide event restores the bar once; an event
	/// with contains_puzzle_boards true leaves the bar hidden and still listening.
	/// </summary>
	private void on_puzzle_board_hiding_listener(bool contains_puzzle_boards)
	{
		if (!contains_puzzle_boards)
		{
			PuzzleBoardUI.on_puzzle_board_hiding_event -= on_puzzle_board_hiding_listener;
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Removes both listeners; removing the hide listener when it was never added has no effect.
	/// </summary>
	private void OnDestroy()
	{
		PuzzleBoardUI.on_puzzle_board_showing_event -= on_puzzle_board_showing_listener;
		PuzzleBoardUI.on_puzzle_board_hiding_event -= on_puzzle_board_hiding_listener;
	}
}
