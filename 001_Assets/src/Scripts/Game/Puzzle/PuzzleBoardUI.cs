/*
 * Drives a puzzle board dialog: it turns one PuzzleBoard's pieces, rewards and lock states into
 * named SmartValues that the dialog's UI binds to, and answers the dialog's button callbacks by
 * opening other dialogs. The static init must run first, because it supplies the PuzzleManager and
 * DialogManager that every other method uses and subscribes to piece-collected events. Each time
 * the dialog is enabled, on_enable clears the old state through reset, then rebuilds the per-piece
 * arrays and registrations from the named board. If a piece from this board was just collected, a
 * follow-up premium spawn dialog is queued. It opens once, on the first of these: the
 * collected-piece popup completing, the close button, or the hardware back button.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This is the brains of the puzzle board. It doesn't provide animations or graphical representation(those will be defined elsewhere).
/// It should not be placed on the 3D elements of the board. It should be on a prefab that is instantiated and drawn as a 
/// dialog which puts all of these numbers and strings up on the UI.
/// </summary>
public class PuzzleBoardUI : MonoBehaviour, IDialogCallbacks, ICDNamedValueRegistry, ICallbackRegistry
{
    #region private data
    // Static Variables
    private static PuzzleManager s_puzzle_manager;
    /// <summary>
    /// Popup id compared in popup_complete_listener; only completion of this popup can trigger the
    /// queued spawn dialog.
    /// </summary>
    private const string PUZZLE_PIECE_COLLECTED_POPUP = "PuzzlePieceCollected";
    /// <summary>
    /// Shared by all instances: holds the board id of the most recent piece collection until a
    /// dialog for that board consumes it in on_enable.
    /// </summary>
    private static string s_board_for_last_collected_prize;

    // On Inspector Inputs
    [SerializeField] protected string m_board_name;
    /// <summary>
    /// Passed unchanged to listeners of the static showing and hiding events.
    /// </summary>
    [SerializeField] protected bool m_contains_puzzle_boards;
    [SerializeField] protected GameObject m_dialog_locked_puzzle_unlocked_by_dozer_dollars; // pay to unlock
    [SerializeField] protected GameObject m_dialog_locked_puzzle_unlocked_by_dozer_dollars_no_reward; // pay to unlock
    [SerializeField] protected GameObject m_dialog_locked_puzzle_unlocked_by_completion; // locked until previous puzzle complete
    [SerializeField] protected GameObject m_dialog_unlocked_puzzle_spawn_with_dozer_dollars; // spawn with dozer dollars dialog
    [SerializeField] protected GameObject m_dialog_piece_collected; // dialog to show when collecting a single puzzle piece
    [SerializeField] protected GameObject m_dialog_piece_uncollected; // dialog to show when collecting a single puzzle piece
    [SerializeField] protected GameObject m_dialog_multi_piece_collected; // dialog to show when collecting a multi puzzle piece
    [SerializeField] protected GameObject m_dialog_multi_piece_uncollected; // dialog to show when collecting a multi puzzle piece
    /// <summary>
    /// Indexed by the button index that the OnPuzzleClicked callback receives, giving the board
    /// identifier to look up.
    /// </summary>
    [SerializeField] protected string[] m_sub_board_identifiers;
    [SerializeField] protected ResourceID m_impulse_spawn_dialog_with_premium_currency_resource_id;

    /// <summary>
    /// Set in on_enable when a spawn dialog is queued, and cleared by
    /// open_puzzle_spawn_impulse_dialog and reset, so the queued dialog opens at most once per
    /// enable.
    /// </summary>
    private bool m_should_show_prize_spawn_impulse_dialog;
    private bool m_show_prize_spawn_impulse_dialog;

    
    // Other Scripts
    private PuzzleBoard m_board;

    // Smart Values
    private SmartValue<string> m_board_name_value;

    /// <summary>
    /// Reward totals are wrapped as SmartValues so they can be registered under names the dialog UI
    /// reads.
    /// </summary>
    private SmartValue<int> m_board_reward_coins;
    private SmartValue<int> m_board_reward_dozer_dollars;
    private SmartValue<int> m_board_reward_xp;

    // Dynamic Arrays
    private int[] m_max_collected_pieces;                       // For arrays whose values change with the board, those values will be as SmartValues,
    /// <summary>
    /// Holds the piece's own SmartValue objects rather than copies, so the UI follows changes made
    /// on the piece.
    /// </summary>
    private SmartValue<int>[] m_num_collected_pieces;
    private SmartValue<string>[] m_piece_names;
    private ResourceID[] m_piece_item_resource_ids;
    private Texture[] m_piece_collected_icon_texture;
    private Texture[] m_piece_uncollected_icon_texture;

    // Static Array
    private SmartValue<bool>[] m_puzzle_locked;                 // and the other arrays will be just normal arrays
    private SmartValue<bool>[] m_piece_is_collected;

    /// <summary>
    /// Maps the callback names registered in Awake to this class's click handlers; the dialog
    /// reaches them through ICallbackRegistry.call.
    /// </summary>
    private CallbackRegistry m_callbacks = new CallbackRegistry();
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
    public static event Action<bool> on_puzzle_board_showing_event;
    public static event Action<bool> on_puzzle_board_hiding_event;
    /// <summary>
    /// Index of the first piece that still has pieces to spawn, or -1 when none does; the impulse
    /// spawn dialog reads its name and resource id.
    /// </summary>
    private int m_impulse_spawn_piece_index = -1;
    private static DialogManager s_dialog_manager = null;
    #endregion

    public string BoardName { get { return m_board_name; } }

    /// <summary>
    /// Must be called before any dialog is enabled or clicked, because the statics set here are
    /// dereferenced without null checks.
    /// </summary>
    public static void init(PuzzleManager puzzle_manager, DialogManager dialog_manager)
    {
        s_puzzle_manager = puzzle_manager;
        s_dialog_manager = dialog_manager;
        s_puzzle_manager.on_puzzle_piece_collected_event += puzzle_piece_collected_listener;
    }

    /// <summary>
    /// Only the board id is kept; it is later compared against m_board_name to decide whether this
    /// board's dialog queues the spawn dialog.
    /// </summary>
    private static void puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected,
        bool is_ride_piece, string metrics_id)
    {
        s_board_for_last_collected_prize = board_id;
    }

    #region IDialogCallbacks
    void IDialogCallbacks.on_enable()
    {
        // Clearing first disconnects SmartValues and drops registrations from a previous enable,
        // so they do not pile up when the dialog reopens.
        reset();
        m_board = s_puzzle_manager.get_board(m_board_name);
        int num_board_coins = 0;
        int num_board_xp = 0;
        int num_board_dozer_dollars = 0;

        // board rewards
        RewardBase[] board_rewards = RewardBase.get_all_rewards(m_board.gameObject);
        // When a board has more than one reward of the same type, each assignment overwrites the
        // last, so the last one in get_all_rewards order wins. For example, coin rewards of 50 and
        // then 100 give num_board_coins = 100.
        foreach (RewardBase reward in board_rewards)
        {
            if (reward is RewardCoin)
            {
                num_board_coins = reward.get_reward_amount(0);
            }
            else if (reward is RewardXP)
            {
                num_board_xp = reward.get_reward_amount(0);
            }
            else if (reward is RewardDozerDollar)
            {
                num_board_dozer_dollars = reward.get_reward_amount(0);
            }
        }
        // The empty name argument leaves these values unnamed; they are reached only through the
        // names passed to register_value below.
        m_board_name_value = new SmartValue<string>(string.Empty, m_board.DisplayName);
        m_board_reward_coins = new SmartValue<int>(string.Empty, num_board_coins);
        m_board_reward_dozer_dollars = new SmartValue<int>(string.Empty, num_board_dozer_dollars);
        m_board_reward_xp = new SmartValue<int>(string.Empty, num_board_xp);

        // init Dynamic arrays
        m_max_collected_pieces = new int[m_board.NumPieces];
        m_num_collected_pieces = new SmartValue<int>[m_board.NumPieces];
        m_piece_is_collected = new SmartValue<bool>[m_board.NumPieces];
        m_piece_names = new SmartValue<string>[m_board.NumPieces];
        m_piece_item_resource_ids = new ResourceID[m_board.NumPieces];
        m_piece_collected_icon_texture = new Texture[m_board.NumPieces];
        m_piece_uncollected_icon_texture = new Texture[m_board.NumPieces];
        // Fills every per-piece array at the same index, so one index addresses the same piece
        // across all of them and matches the index sent by OnPieceClicked.
        for (int board_index = 0; board_index < m_board.NumPieces; board_index++)
        {
            PuzzlePiece piece = m_board.get_piece_by_index(board_index);
            m_max_collected_pieces[board_index] = piece.NumCollectedMax;
            m_num_collected_pieces[board_index] = piece.NumCollectedValue;
            m_piece_is_collected[board_index] = piece.IsCollectedValue;
            m_piece_item_resource_ids[board_index] = piece.ResourceID;
            m_piece_collected_icon_texture[board_index] = piece.PieceCollectedIconTexture;
            m_piece_uncollected_icon_texture[board_index] = piece.PieceUncollectedIconTexture;
            // Loads each piece's prefab only to read its display name; reset later asks the
            // ResourceManager to unload assets that are no longer used.
            GameObject piece_prefab = MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(piece.ResourceID);
            if (piece_prefab != null)
            {
                ItemCollectable itemComponent = piece_prefab.GetComponent<ItemCollectable>();
                // When the prefab or its ItemCollectable component is missing, the name slot is
                // left null.
                if (itemComponent != null)
                {
                    m_piece_names[board_index] = new SmartValue<string>("DisplayName", itemComponent.DisplayName);
                }
            }
            // Registered as "PieceIsCollected" followed by the index, so piece 0 becomes
            // "PieceIsCollected0".
            m_named_values.register_value("PieceIsCollected" + board_index, m_piece_is_collected[board_index]);
            // Since the check requires the index to still be negative, only the first qualifying
            // piece is recorded.
            if (m_impulse_spawn_piece_index < 0 && piece.HasPiecesToSpawn)
            {
                m_impulse_spawn_piece_index = board_index;
            }
        }

        m_named_values.register_value("PercentComplete", m_board.PercentCompleteValue);
        m_named_values.register_value("IsComplete", m_board.IsCompleteValue);
        m_named_values.register_value("BoardName", m_board_name_value);
        m_named_values.register_value("RewardCoins", m_board_reward_coins);
        m_named_values.register_value("RewardXp", m_board_reward_xp);
        m_named_values.register_value("RewardDozerDollars", m_board_reward_dozer_dollars);
        // The lock mirrors cover every board from the manager, so a board dialog can also show
        // lock icons for its sub-boards.
        int total_boards = s_puzzle_manager.CurrentNumBoards;
        if (total_boards > 0)
        {
            m_puzzle_locked = new SmartValue<bool>[total_boards];
            for (int board_index = 0; board_index < total_boards; board_index++)
            {
                PuzzleBoard board = s_puzzle_manager.get_board_by_index(board_index);
                // Starts from the board's current lock value and then follows later changes
                // through the subscription on the next line; the result is registered as
                // "IsBoardLocked_" plus the board identifier.
                m_puzzle_locked[board_index] = new SmartValue<bool>(string.Empty, board.IsLockedValue.Value);
                board.IsLockedValue.on_changed_event += m_puzzle_locked[board_index].on_changed_listener;
                m_named_values.register_value("IsBoardLocked_" + board.Identifier,
                    m_puzzle_locked[board_index]);
            }
        }
        
        // All four conditions must hold: the A/B flag, the board's own flag, a most recent
        // collection on this board, and an incomplete board. Clearing the static afterwards stops
        // a second enable from queueing the dialog again.
        if (ABVariables.IsImpulseSpawnEnabled && m_board.IsImpulseSpawnEnabled && s_board_for_last_collected_prize == m_board_name
            && !m_board.IsComplete)
        {
            m_should_show_prize_spawn_impulse_dialog = true;
            // Lets the back button open the queued dialog; both the opening method and reset
            // remove this subscription.
            MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.on_hardware_back_button_up_event += open_puzzle_spawn_impulse_dialog;
            s_board_for_last_collected_prize = null;
        }
    }

    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks.register_callback(name, callback);
    }

    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callbacks.call(name, index, game_object);
    }
    #endregion

    #region ICDNamedValueRegistry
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
    #endregion

    #region IDialogCallbacks
    /// <summary>
    /// Clearing on disable disconnects SmartValues and removes the back-button subscription while
    /// the dialog is not active.
    /// </summary>
    void IDialogCallbacks.on_disable()
    {
        reset();
    }

    void IDialogCallbacks.on_showing()
    {
        // The popup listener is attached only while the dialog is showing, and on_hiding removes
        // it again, so popups completing while it is hidden are ignored.
        PopupManager.on_popup_complete_event += popup_complete_listener;
        if (on_puzzle_board_showing_event != null)
        {
            on_puzzle_board_showing_event(m_contains_puzzle_boards);
        }
    }

    void IDialogCallbacks.on_hiding()
    {
        PopupManager.on_popup_complete_event -= popup_complete_listener;
        if (on_puzzle_board_hiding_event != null)
        {
            on_puzzle_board_hiding_event(m_contains_puzzle_boards);
        }
    }

    void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list) { }
    void IDialogCallbacks.on_create() { }
    void IDialogCallbacks.on_destroy() { }
    void IDialogCallbacks.on_shown() { }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hidden() { }
    #endregion

    /// <summary>
    /// Registered in Awake so the handlers are in place before the dialog can issue any callback;
    /// the names must match the ones the dialog's buttons call.
    /// </summary>
    private void Awake()
    {
        m_callbacks.register_callback("OnPieceClicked", puzzle_piece_clicked_listener);
        m_callbacks.register_callback("OnPuzzleClicked", sub_puzzle_clicked_listener);
        m_callbacks.register_callback("OnClosedClicked", close_clicked_listener);
    }

    /// <summary>
    /// The Conditional attribute removes calls to this method from builds where UNITY_EDITOR is not
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_board_name)) { Debug.LogError(gameObject.name + ": m_board_name is not hooked up.", this); }
        if (m_dialog_locked_puzzle_unlocked_by_dozer_dollars == null)
        { Debug.LogError(gameObject.name + ": m_dialog_locked_puzzle_unlocked_by_dozer_dollars is not hooked up.", this); }

        if (m_dialog_locked_puzzle_unlocked_by_dozer_dollars_no_reward == null)
        {
            Debug.LogError(gameObject.name + ": m_dialog_locked_puzzle_unlocked_by_dozer_dollars_no_reward is not hooked up.", this);
        }
        if (m_dialog_locked_puzzle_unlocked_by_completion == null)
        { Debug.LogError(gameObject.name + ": m_dialog_locked_puzzle_unlocked_by_completion is not hooked up.", this); }
        if (m_dialog_unlocked_puzzle_spawn_with_dozer_dollars == null)
        { Debug.LogError(gameObject.name + ": m_dialog_unlocked_puzzle_spawn_with_dozer_dollars is not hooked up.", this); }
        if (m_dialog_piece_collected == null) { Debug.LogError(gameObject.name + ": m_dialog_piece_collected is not hooked up.", this); }
        if (m_dialog_piece_uncollected == null) { Debug.LogError(gameObject.name + ": m_dialog_piece_uncollected is not hooked up.", this); }
        if (m_dialog_multi_piece_collected == null) { Debug.LogError(gameObject.name + ": m_dialog_multi_piece_collected is not hooked up.", this); }
        if (m_dialog_multi_piece_uncollected == null) { Debug.LogError(gameObject.name + ": m_dialog_multi_piece_uncollected is not hooked up.", this); }
    }

    // The person clicked on the puzzle piece. 
    // If the puzzle piece is not collected, open one dialog, else open a different dialog
    private void puzzle_piece_clicked_listener(int index, GameObject button)
    {
        // A null array means on_enable has not run since the last reset, so there is no board data
        // to show.
        if (m_num_collected_pieces == null)
        {
            return;
        }
        // Indices that MathHelper.within rejects for the piece array's length are ignored.
        if (!MathHelper.within(index, 0, m_num_collected_pieces.Length))
        {
            return;
        }

        GameObject dialog_object = null;
        string dialog_string = null;
        // A maximum count of exactly 1 selects the single-piece dialogs; any other maximum uses
        // the multi-piece dialogs.
        if (m_max_collected_pieces[index] == 1) // This is a single Puzzle piece
        {
            if (m_piece_is_collected[index])
            {
                // Uses the board's current percent value, so the text shows completion at the time
                // of the click.
                dialog_string = m_board.DisplayName + " Puzzle is\n" + m_board.PercentCompleteValue.Value + "% Complete!";
                dialog_object = s_dialog_manager.open_from_prefab(m_dialog_piece_collected, new Dictionary<DialogParamType, object>() {
                        { DialogParamType.DisplayObject, m_piece_item_resource_ids[index] },
                        { DialogParamType.TextMain, dialog_string } });
            }
            else
            {
                dialog_string = "You must collect the\n" + m_piece_names[index].Value + " Prize";
                dialog_object = s_dialog_manager.open_from_prefab(m_dialog_piece_uncollected, new Dictionary<DialogParamType, object>() {
                        { DialogParamType.DisplayObject, m_piece_item_resource_ids[index] },
                        { DialogParamType.TextMain, dialog_string } });
            }
        }
        else // This is a multi-piece puzzle
        {
            PuzzlePiece piece = m_board.get_piece_by_index(index);
            int piece_dozer_dollar_reward = 0;
            // Reads the current collected count, which is passed to each reward so the amount can
            // depend on progress.
            int piece_num_collected = piece.NumCollected;
            RewardBase[] piece_rewards = RewardBase.get_all_rewards(piece.gameObject);
            // Unlike the board reward loops, this one sums the amounts and matches the exact
            // runtime type, so subclasses of RewardDozerDollar are not counted.
            foreach (RewardBase reward in piece_rewards)
            {
                Type rewardType = reward.GetType();
                if (rewardType == typeof(RewardDozerDollar))
                {
                    piece_dozer_dollar_reward += reward.get_reward_amount(piece_num_collected);
                }
            }
            if (m_piece_is_collected[index])
            {
                // Pluralises on the collected count: 1 gives "Piece!" and 3 gives "Pieces!".
                dialog_string = "You collected\n" + m_num_collected_pieces[index].Value + " " + m_piece_names[index].Value +
                    "\nPiece" + (m_num_collected_pieces[index].Value == 1 ? string.Empty : "s") + "!";
                dialog_object = s_dialog_manager.open_from_prefab(m_dialog_multi_piece_collected, new Dictionary<DialogParamType, object>() {
                        { DialogParamType.DisplayObject, m_piece_item_resource_ids[index] },
                        { DialogParamType.TextMain, dialog_string },
                        { DialogParamType.PuzzlePieceNumCollected, m_num_collected_pieces[index].Value },
                        { DialogParamType.PuzzlePieceMaxNumCollected, m_max_collected_pieces[index] },
                        { DialogParamType.PieceCollectedIconTexture, m_piece_collected_icon_texture[index] },
                        { DialogParamType.PieceUncollectedIconTexture, m_piece_uncollected_icon_texture[index] },
                        { DialogParamType.DozerDollarReward, piece_dozer_dollar_reward } });
            }
            else
            {
                dialog_string = "You must collect the\n" + m_piece_names[index].Value + " Piece\n" + "to get the reward." +
                    "\nThis piece is very heavy!\n\n\n\n\n";

                dialog_object = s_dialog_manager.open_from_prefab(m_dialog_multi_piece_uncollected, new Dictionary<DialogParamType, object>() {
                        { DialogParamType.DisplayObject, m_piece_item_resource_ids[index] },
                        { DialogParamType.TextMain, dialog_string },
                        { DialogParamType.DozerDollarReward, piece_dozer_dollar_reward } });
            }
        }


        // When both the button and the opened dialog exist, the button's Animation is played once
        // that dialog is destroyed.
        if (null != button && dialog_object != null)
        {
            Animation animation = button.GetComponent<Animation>();
            DialogBase dialog_base = dialog_object.GetComponent<DialogBase>();
            if (animation != null && dialog_base != null)
            {
                dialog_base.on_destroy_event += (DialogBase obj) => { animation.Play(); };
            }
        }
    }

    // Open sub board if the sub board is open, or open the pay to unlock board, or the 'must finish puzzle x to unlock' board
    private void sub_puzzle_clicked_listener(int index, GameObject button)
    {
        // Indexes m_sub_board_identifiers with the button index; a board the manager cannot find
        // ends the click with nothing opened.
        PuzzleBoard board = s_puzzle_manager.get_board(m_sub_board_identifiers[index]);
        if (board == null)
        {
            return;
        }
        FeatureUnlockWithDozerDollars featureUnlockWithDozerDollarsComponent =
            board.GetComponent<FeatureUnlockWithDozerDollars>();
        // A board without the pay-to-unlock component opens its own UI only when it is unlocked; a
        // locked one falls through to the prerequisite check below.
        if (featureUnlockWithDozerDollarsComponent == null)
        {
            if (!board.IsLocked)
            {
                s_dialog_manager.open_from_id(board.PuzzleBoardUIResource, null);
                return;
            }
        }
        else
        {
            // For pay-to-unlock boards the flow always returns here: a locked board gets the
            // unlock dialog, with or without reward info depending on its flag, and an unlocked
            // board gets the spawn dialog.
            if (board.IsLocked)
            {
                if (board.ShowLockedDialogRewardInfo)
                {
                    open_dozer_dollar_locked_board_dialog(board, featureUnlockWithDozerDollarsComponent,
                    m_dialog_locked_puzzle_unlocked_by_dozer_dollars);
                }
                else
                {
                    open_dozer_dollar_locked_board_dialog(board, featureUnlockWithDozerDollarsComponent,
                    m_dialog_locked_puzzle_unlocked_by_dozer_dollars_no_reward);
                }
                
            }
            else
            {
                open_dozer_dollar_unlocked_board_dialog(board, featureUnlockWithDozerDollarsComponent,
                    m_dialog_unlocked_puzzle_spawn_with_dozer_dollars);
            }
            return;
        }
        FeaturePrerequisitePuzzleSolved featurePrerequisitePuzzleSolved =
            board.GetComponent<FeaturePrerequisitePuzzleSolved>();

        // Reached only for locked boards without the pay-to-unlock component; if there is no
        // prerequisite component, or it is already met, the click opens nothing.
        if (featurePrerequisitePuzzleSolved != null)
        {
            if (!featurePrerequisitePuzzleSolved.IsMet)
            {
                string the_string = "The " + featurePrerequisitePuzzleSolved.LockedPuzzleBoardName +
                    " Puzzle\nis Locked until the\n" + featurePrerequisitePuzzleSolved.BoardFailingPrerequisiteName +
                    " Puzzle\nis complete";
                s_dialog_manager.open_from_prefab(m_dialog_locked_puzzle_unlocked_by_completion, new Dictionary<DialogParamType, object>() {
                        { DialogParamType.TextMain, the_string } });
            }
        }
    }

    /// <summary>
    /// Static so it can be called without a dialog instance, but it still needs init to have set
    /// s_dialog_manager.
    /// </summary>
    public static void open_dozer_dollar_unlocked_board_dialog(PuzzleBoard board,
        FeatureUnlockWithDozerDollars feature_unlock_with_dozer_dollars, GameObject unlocked_dialog)
    {
        // The spawn timer is optional: without it the pay callback and timer are null and the cost
        // is 0.
        PuzzleBoardSpawnTimer spawnTimerComponent = board.GetComponent<PuzzleBoardSpawnTimer>();
        Timer spawnTimer = null;
        if (spawnTimerComponent != null)
        {
            spawnTimer = spawnTimerComponent.SpawnTimer;
        }
        bool hasPiecesToSpawn = board.HasPiecesToSpawn;
        // The dialog receives the spawn flag as a float, 1 when pieces remain to spawn and 0
        // otherwise.
        float canSpawn = 0;
        if (hasPiecesToSpawn)
        {
            canSpawn = 1;
        }
        s_dialog_manager.open_from_prefab(unlocked_dialog, new Dictionary<DialogParamType, object>() {
                { DialogParamType.PieceSpawnedWithDozerDollarCallback, spawnTimerComponent != null ? new Action<int>(spawnTimerComponent.pay_to_override_spawn_timer) : null },
                { DialogParamType.PuzzleBoardSpawnTimer, spawnTimer },
                { DialogParamType.PuzzleBoardPercentComplete, board.PercentCompleteValue.Value },
                { DialogParamType.PuzzleBoardUI, board.PuzzleBoardUIResource },
                { DialogParamType.PuzzleBoardCanSpawn, canSpawn },
                { DialogParamType.GameIconTexture, feature_unlock_with_dozer_dollars.GameIcon },
                { DialogParamType.GameIconTextureRound, feature_unlock_with_dozer_dollars.GameIconRound },
                { DialogParamType.PuzzleBoardPayToUnlockHeaderText, feature_unlock_with_dozer_dollars.IsLockedHeaderText },
                { DialogParamType.PuzzleBoardIdentifier, board.Identifier },
                { DialogParamType.DozerDollarCost, spawnTimerComponent != null ? spawnTimerComponent.TimerOverrideDozerDollarCost : 0 },
                { DialogParamType.PuzzleBoardInternalAdType, board.InternalAdType }
            });
    }
    /// <summary>
    /// Gathers only XP and dozer-dollar rewards, with the same rule as on_enable: the last reward
    /// of each type wins.
    /// </summary>
    public static void open_dozer_dollar_locked_board_dialog(PuzzleBoard board,
        FeatureUnlockWithDozerDollars feature_unlock_with_dozer_dollars, GameObject locked_dialog)
    {
        int num_board_xp = 0;
        int num_board_dozer_dollars = 0;

        // board rewards
        RewardBase[] board_rewards = RewardBase.get_all_rewards(board.gameObject);
        foreach (RewardBase reward in board_rewards)
        {
            if (reward is RewardXP)
            {
                num_board_xp = reward.get_reward_amount(0);
            }
            else if (reward is RewardDozerDollar)
            {
                num_board_dozer_dollars = reward.get_reward_amount(0);
            }
        }
        // The unlock callback is passed into the dialog, so the unlock happens only if the dialog
        // invokes it.
        s_dialog_manager.open_from_prefab(locked_dialog, new Dictionary<DialogParamType, object>() {
                { DialogParamType.FeatureUnlockedWithDozerDollarCallback, new Action(feature_unlock_with_dozer_dollars.unlock_feature) },
                { DialogParamType.PuzzleBoardIdentifier, board.Identifier },
                { DialogParamType.DozerDollarCost, feature_unlock_with_dozer_dollars.DozerDollarCost },
                { DialogParamType.PuzzleBoardUnlockMessage, feature_unlock_with_dozer_dollars.UnlockMessage },
                { DialogParamType.PuzzleBoardPayToUnlockHeaderText, feature_unlock_with_dozer_dollars.IsLockedHeaderText },
                { DialogParamType.PuzzleBoardPayToUnlockMainText, feature_unlock_with_dozer_dollars.IsLockedMainText },
                { DialogParamType.PuzzleBoardUI, board.PuzzleBoardUIResource },
                { DialogParamType.GameIconTexture, feature_unlock_with_dozer_dollars.GameIcon },
                { DialogParamType.DozerDollarReward, num_board_dozer_dollars },
                { DialogParamType.XpReward, num_board_xp },
                { DialogParamType.PuzzleBoardInternalAdType, board.InternalAdType }
            });
    }

    /// <summary>
    /// Expects on_enable to have set m_impulse_spawn_piece_index and filled the piece arrays, since
    /// both are indexed here.
    /// </summary>
    private void open_puzzle_spawn_impulse_dialog()
    {
        // The flag is cleared and the back-button handler removed before the dialog opens, so a
        // second trigger cannot open it again.
        m_should_show_prize_spawn_impulse_dialog = false;
        MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.on_hardware_back_button_up_event -=
            open_puzzle_spawn_impulse_dialog;
        s_dialog_manager.open_from_id(m_impulse_spawn_dialog_with_premium_currency_resource_id,
            new Dictionary<DialogParamType, object>() {
                { DialogParamType.DisplayObject, m_piece_item_resource_ids[m_impulse_spawn_piece_index] },
                { DialogParamType.PuzzleBoardIdentifier, m_board.Identifier },
                { DialogParamType.TextMain, m_piece_names[m_impulse_spawn_piece_index].Value },
                { DialogParamType.DozerDollarCost, ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SAVE.Value }
            });
    }

    private void popup_complete_listener(string popup_id)
    {
        // Opens the queued dialog only after the collected-piece popup finishes, so the two are
        // not shown at the same time.
        if (popup_id == PUZZLE_PIECE_COLLECTED_POPUP &&
            m_should_show_prize_spawn_impulse_dialog)
        {
            open_puzzle_spawn_impulse_dialog();
        }
    }

    // The person clicked on the close button
    private void close_clicked_listener(int index, GameObject button)
    {
        // While the spawn dialog is still queued, the close button opens it instead of closing,
        // and the flag is cleared in the process; the next close click then closes the dialog.
        if (m_should_show_prize_spawn_impulse_dialog)
        {
            open_puzzle_spawn_impulse_dialog();
        }
        else
        {
            // Get dialog base
            DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
            // claim button callback to game_manager
            if (dialog_base != null)
            {
                // The close is requested through the global callback registry using the enclosing
                // DialogBase's object; if none is found, nothing happens.
                CallbackRegistry.call_any("CloseDialog", 0, dialog_base.gameObject, gameObject);
            }
        }
    }

    private void Update()
    {
        if (m_show_prize_spawn_impulse_dialog)
        {
            m_show_prize_spawn_impulse_dialog = false;
            open_puzzle_spawn_impulse_dialog();
        }
    }

    /// <summary>
    /// Releases SmartValues and clears any named values and clears any piece values...
    /// </summary>
    private void reset()
    {
        // Make sure the smart values are set up correctly
        if (m_num_collected_pieces != null)
        {
            // Each stored SmartValue is disconnected before its array is dropped; the
            // piece-collected values belong to the pieces themselves.
            for (int i = 0; i < m_num_collected_pieces.Length; i++)
            {
                m_num_collected_pieces[i].disconnect();
            }
        }

        if (m_puzzle_locked != null)
        {
            for (int i = 0; i < m_puzzle_locked.Length; i++)
            {
                m_puzzle_locked[i].disconnect();
            }
        }

        if (m_piece_is_collected != null)
        {
            for (int i = 0; i < m_piece_is_collected.Length; i++)
            {
                m_piece_is_collected[i].disconnect();
            }
        }

        // Clear old data
        m_board = null;
        m_board_name_value = null;
        m_board_reward_coins = null;
        m_board_reward_dozer_dollars = null;
        m_board_reward_xp = null;

        m_max_collected_pieces = null;
        m_num_collected_pieces = null;
        m_piece_is_collected = null;
        m_piece_names = null;
        m_piece_item_resource_ids = null;
        m_piece_collected_icon_texture = null;
        m_piece_uncollected_icon_texture = null;

        // Returning to -1 marks that no spawn piece is selected until the next on_enable.
        m_impulse_spawn_piece_index = -1;

        m_should_show_prize_spawn_impulse_dialog = false;
        // Removing the handler here covers dialogs that are disabled while a spawn dialog is still
        // queued.
        MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.on_hardware_back_button_up_event -=
            open_puzzle_spawn_impulse_dialog;

        m_named_values.clear_values();
        // Pairs with the prefab loads in on_enable, letting assets no longer referenced be
        // unloaded.
        MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
    }

    public void output_debug_info()
    {
        m_named_values.output_debug_info();
    }
}
