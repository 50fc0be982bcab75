using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// init() must run before this dialog is created; on_create, on_enable and Update read both statics
/// without null checks.
/// </summary>
[RequireComponent(typeof(ScrollingPanel))]
public class PuzzleScrollPanelUI : MonoBehaviour, IDialogCallbacks, ICDNamedValueRegistry
{
    /// the base puzzle ui manager.
    private static PuzzleManagerUI s_puzzle_manager_ui;
    
    /// The panel we get populated.
    private ScrollingPanel m_scrolling_panel;
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
    
    private static PuzzleManager s_puzzle_manager = null;

    #region IDialogCallbacks
    
    /// Called when this dialog is created
    void IDialogCallbacks.on_create()
    {
        m_scrolling_panel = gameObject.GetComponent<ScrollingPanel>();
        
        for (int idx = 0; idx < s_puzzle_manager.CurrentNumBoards; idx++)
        {
            PuzzleBoard board = s_puzzle_manager.get_board_by_index(idx);
            if (board != null)
            {
                // Each board's lock state is registered under its identifier plus "Locked", so
                // board "Forest" is read as "ForestLocked".
                m_named_values.register_value(board.Identifier + "Locked", board.IsLockedValue);
            }
        }

        // Paired with the removal in on_destroy so the static UI manager never calls into a
        // destroyed panel.
        s_puzzle_manager_ui.piece_collected_scrolling_event += piece_collected_scrolling_listener;
    }

    
    /// Called when this dialog is destroyed
    void IDialogCallbacks.on_destroy()
    {
        s_puzzle_manager_ui.piece_collected_scrolling_event -= piece_collected_scrolling_listener;
    }

    /// Called when this dialog is made active.
    void IDialogCallbacks.on_enable()
    {
        // Each time the dialog is enabled it centres on the pending target; a null or empty target
        // leaves the scroll position as it is.
        if (!string.IsNullOrEmpty(s_puzzle_manager_ui.ScrollingPanelTarget))
        {
            m_scrolling_panel.jump_to_target(s_puzzle_manager_ui.ScrollingPanelTarget, ScrollingPanel.SeekMode.center);
        }
    }
    
    /// receiving of named parameters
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

    /// <summary>
    /// receive of parameters from other UI sources
    /// </summary>
    /// <param name="param_list">
    /// A <see cref="Dictionary<DialogParamType, System.Object>"/>
    /// </param>
    void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, System.Object> param_list)
    {
    }

    /// Called when this dialog is disabled.
    void IDialogCallbacks.on_disable()
    {
    }

    /// Called when showing.
    void IDialogCallbacks.on_showing()
    {
    }

    /// Called when shown.
    void IDialogCallbacks.on_shown()
    {
    }

    /// Called when covering.
    void IDialogCallbacks.on_covering()
    {
    }

    /// Called when covered.
    void IDialogCallbacks.on_covered()
    {
    }

    /// Called when uncovering.
    void IDialogCallbacks.on_uncovering()
    {
    }

    /// Called when uncovered.
    void IDialogCallbacks.on_uncovered()
    {
    }

    /// Called when hiding.
    void IDialogCallbacks.on_hiding()
    {
    }

    /// Called when hidden.
    void IDialogCallbacks.on_hidden()
    {
    }
    #endregion
    
    public static void init(PuzzleManager puzzle_manager, PuzzleManagerUI puzzle_manager_ui)
    {
        s_puzzle_manager = puzzle_manager;
        s_puzzle_manager_ui = puzzle_manager_ui;
    }

    /// Called once per frame.
    void Update()
    {
        // Polls the shared UI manager every frame while this component is active.
        s_puzzle_manager_ui.load_new_screen_if_available();
    }

    private void piece_collected_scrolling_listener(PuzzlePiece piece)
    {
        if (!string.IsNullOrEmpty(piece.ScrollingPanelTarget))
        {
            // Empty targets are skipped, so pieces without a marker never move the panel.
            m_scrolling_panel.jump_to_target(piece.ScrollingPanelTarget, ScrollingPanel.SeekMode.center);
        }
    }
}
