using System;
using System.Collections.Generic;
using UnityEngine;

// Let's the user spend DDs to skip to the next Puzzle Piece State, especially useful if they are BORKED
public class OnClickPayToSpawnPuzzlePiece : MonoBehaviour, IDialogCallbacks
{
    private const string TOP_LEVEL_PUZZLE_BOARD_DIALOG_NAME = "PuzzleCarnivalScrollBase";

    [SerializeField] private GameObject m_insufficient_dozer_dollars_dialog_prefab;
    
    private static DialogManager s_dialog_manager = null;
    private static DozerDollarManager s_dozer_dollar_manager;
    
    private Action<int> m_purchase_complete_callback;
    private int m_dozer_dollar_cost;

    // For showing in dialogs like the InsufficientDozerDollarsDialog
    private Texture m_game_icon_round;

    /// <summary>
    /// Needed static reference to the DialogManager since if we use SXUI the game freezes!
    /// </summary>
    public static void init( DialogManager dialog_manager, DozerDollarManager dozer_dollar_manager)
    {
        s_dialog_manager = dialog_manager;
        s_dozer_dollar_manager = dozer_dollar_manager;
    }

    void IDialogCallbacks.on_parameters( Dictionary<DialogParamType, object> param_list )
    {
        // Action<int> handling code
        object temp = null;
        if (param_list.TryGetValue(DialogParamType.PieceSpawnedWithDozerDollarCallback, out temp) && 
            temp is Action<int>)
        {
            m_purchase_complete_callback = temp as Action<int>;
        }
        else
        {
            D.warning("Action- PieceSpawnedWithDozerDollarCallback not initialized!");
        }

        // DozerDollarCost handling code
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

        // GameIconRoundTexture handling code
        temp = null;
        if (param_list.TryGetValue(DialogParamType.GameIconTextureRound, out temp) && 
            temp is Texture)
        {
            m_game_icon_round = (Texture)temp;
        }
        else
        {
            D.warning("m_game_icon_round not initialized!");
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
        if (m_dozer_dollar_cost <= 0)
        {
            return;
        }

        if ( s_dozer_dollar_manager.can_spend_dozer_dollars(m_dozer_dollar_cost) == true )
        {
            // A. If the player CAN spend dozer dollars
            // Do the button press action (perhaps produce every audio/vfx associated)
            m_purchase_complete_callback(m_dozer_dollar_cost);
            Sound.Instance.play_sfx(Sound.SoundFX.TierUpgrade);

            // Close the Puzzle Dialog
            s_dialog_manager.close_up_to_dialog(TOP_LEVEL_PUZZLE_BOARD_DIALOG_NAME);
        }
        else 
        {  
            // B. If the player CANNOT spend dozer dollars
            // Create an Insufficient Dozer Dollars Dialog
            s_dialog_manager.open_from_prefab(m_insufficient_dozer_dollars_dialog_prefab,
                                              new Dictionary<DialogParamType, object>
                                              {
                                                  {DialogParamType.GameIconTextureRound, m_game_icon_round}
                                              });

            DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
            if (dialog_base != null)
            {
                s_dialog_manager.close(dialog_base.gameObject);
            }
        }
    }
}
