using System;
using System.Collections.Generic;
using UnityEngine;

//
// Let's the user spend DDs to unlock a puzzle board
//
public class OnClickPayToUnlockPuzzle : MonoBehaviour, IDialogCallbacks
{
    private const string TOP_LEVEL_PUZZLE_BOARD_DIALOG_NAME = "PuzzleCarnivalScrollBase";

    [SerializeField] private GameObject m_insufficient_dozer_dollars_dialog_prefab;

    private static DialogManager s_dialog_manager = null;
    private static DozerDollarManager s_dozer_dollar_manager;

    private Action m_purchase_complete_callback;
    private int m_dozer_dollar_cost;
    private ResourceID m_puzzle_board_ui;

    /// <summary>
    /// Needed static refernce to the DialogManager since if we use SXUI the game freezes!
    /// </summary>
    public static void init( DialogManager dialog_manager, DozerDollarManager dozer_dollar_manager)
    {
        s_dialog_manager = dialog_manager;
        s_dozer_dollar_manager = dozer_dollar_manager;
    }

    void IDialogCallbacks.on_parameters( Dictionary<DialogParamType, object> param_list )
    {
        
        object temp = null;
        if (param_list.TryGetValue(DialogParamType.FeatureUnlockedWithDozerDollarCallback, out temp) && 
            temp is Action)
        {
            m_purchase_complete_callback = temp as Action;
        }
        else
        {
            D.warning("Function FeatureUnlockedWithDozerDollarCallback not initialized!");
        }
        
        temp = null;
        if (param_list.TryGetValue(DialogParamType.DozerDollarCost, out temp) && 
            temp is int)
        {
            m_dozer_dollar_cost = (int)temp;
        }
        else
        {
            D.warning("m_dozer_dollar_cost not initialized!");
        }

        temp = null;
        if (param_list.TryGetValue(DialogParamType.PuzzleBoardUI, out temp) && temp is ResourceID)
        {
            m_puzzle_board_ui = (ResourceID)temp;
        }
    }

    #region IDialogCallBacks

    void IDialogCallbacks.on_create() {}
    void IDialogCallbacks.on_destroy() {}
    void IDialogCallbacks.on_enable() {}
    void IDialogCallbacks.on_disable() {}
    void IDialogCallbacks.on_showing() {}
    void IDialogCallbacks.on_shown() {}
    void IDialogCallbacks.on_covering() {}
    void IDialogCallbacks.on_covered() {}
    void IDialogCallbacks.on_uncovering() {}
    void IDialogCallbacks.on_uncovered() {}
    void IDialogCallbacks.on_hiding() {}
    void IDialogCallbacks.on_hidden() {}

    #endregion // IDialogCallbacks Callbacks

    private void Awake()
    {
        #if UNITY_EDITOR
        validity_checks();
        #endif
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (m_insufficient_dozer_dollars_dialog_prefab == null)
        {
            Debug.LogError("m_dialog_prefab is not hooked up!",this);
        }
    }

    public void OnClick()
    {
        if ( s_dozer_dollar_manager.can_spend_dozer_dollars(m_dozer_dollar_cost) == true )
        {
            // Do the button press action (perhaps produce every audio/vfx associated)
            m_purchase_complete_callback();
            Sound.Instance.play_sfx(Sound.SoundFX.TierUpgrade);

            // Close the Puzzle Dialog
            string limit_limiter_source = null;
            s_dialog_manager.close_up_to_dialog(TOP_LEVEL_PUZZLE_BOARD_DIALOG_NAME);
            if (m_puzzle_board_ui != null)
            {
                GameObject puzzle_board_ui = s_dialog_manager.open_from_id(m_puzzle_board_ui);
                PuzzleBoardUI puzzle_board_component = puzzle_board_ui.GetComponent<PuzzleBoardUI>();

                if (puzzle_board_component != null)
                {
                    limit_limiter_source = "Unlock" + (puzzle_board_component.BoardName);
                }
            }
            s_dozer_dollar_manager.spend_dozer_dollars(m_dozer_dollar_cost, DozerDollarSpendType.UnlockPuzzleBoard, limit_limiter_source, null);
        }
        else 
        {
            // Not enough DDs, show the insufficient dozer dollars dialog
            s_dialog_manager.open_from_prefab(m_insufficient_dozer_dollars_dialog_prefab);
            DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
            if (dialog_base != null)
            {
                s_dialog_manager.close(dialog_base.gameObject);
            }
        }
    }
}
