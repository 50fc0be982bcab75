/*
 * A set groups puzzle boards, drives their init, load, unload and save in list order, and
 * re-raises each board's events as its own. Spawning asks boards in list order, so earlier boards
 * are filled first. A separate bonus list is used only for bonus and debug spawning. Collect,
 * gutter and discard requests are routed to a board by the item's GroupId. After loading, at most
 * one board's spawn counter gets legacy save data patched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class PuzzleBoardSet : MonoBehaviour
{
    // CONSTANTS ////////////////////////////////////////////////////////////////
    
    public const string SYSTEM_IDENTIFIER = "PuzzleBoardSet";
    public const string BOARD_SET_ORIGINAL = "RedBrick"; // This is the old board set identifier
    
    // EVENTS ///////////////////////////////////////////////////////////////////
    
    public event PuzzleBoard.OnPuzzleBoardCompletedDelegate on_puzzle_board_completed_event;
    public event System.Action<string, string, string> on_puzzle_piece_created_event;
    public event System.Action<string, string, string> on_multi_puzzle_piece_created_event;
    public event PuzzleBoard.OnPuzzlePieceCollectedDelegate on_puzzle_piece_collected_event;
    public event System.Action<string, string, string> on_puzzle_piece_guttered_event;
    public event System.Action<string, string> on_puzzle_piece_discarded_event;
    /// <summary>
    /// Raised at the end of load, after every board has loaded and save data has been patched.
    /// </summary>
    public event System.Action on_post_puzzle_board_set_load_event;

    // PROPERTIES ///////////////////////////////////////////////////////////////

    [SerializeField] private List<PuzzleBoard> m_puzzle_boards = null;
    /// <summary>
    /// Used only by try_to_spawn_bonus_piece, does_a_bonus_board_contain_id and the debug spawner;
    /// this class does not init, load or save these boards unless they also appear in
    /// m_puzzle_boards.
    /// </summary>
    [SerializeField] private List<PuzzleBoard> m_bonus_spawn_boards = null;
    [SerializeField] private string m_identifier = string.Empty;

    public string Identifier { get { return m_identifier; } }
    public int NumBoards { get { return m_puzzle_boards.Count; } }
    public ReadOnlyCollection<PuzzleBoard> PuzzleBoards { get { return m_puzzle_boards.AsReadOnly(); } }
    
    public int NumPiecesCollected
    {
        get 
        { 
            int count = 0;
            foreach (PuzzleBoard board in m_puzzle_boards)
            {
                count += board.NumPiecesCollected;
            }
            return count;
        }
    }
    
    public int MaxNumPieces
    {
        get 
        { 
            int count = 0;
            foreach (PuzzleBoard board in m_puzzle_boards)
            {
                count += board.MaxNumPieces;
            }
            return count;
        }
    }
    
    /// <summary>
    /// Counts only complete boards flagged as affecting machine completion, so the result can be
    /// lower than the number of complete boards.
    /// </summary>
    public int NumBoardsCompleted
    {
        get 
        { 
            int count = 0;
            foreach (PuzzleBoard board in m_puzzle_boards)
            {
                if (board.AffectsMachineCompletion && board.IsComplete)
                    ++count;
            }
            return count;
        }
    }

    public bool ArePiecesOnField
    {
        get
        {
            foreach (PuzzleBoard board in m_puzzle_boards)
            {
                if (board.ArePiecesOnField)
                    return true;
            }
            return false;
        }
    }

    public bool HasPiecesToSpawn
    {
        get
        {
            foreach (PuzzleBoard board in m_puzzle_boards)
            {
                if (board.HasPiecesToSpawn)
                    return true;
            }
            return false;
        }
    }
    
    // METHODS //////////////////////////////////////////////////////////////////
    
    public void init()
    {
        init_puzzle_boards();
    }

    /// <summary>
    /// Removed from builds without UNITY_EDITOR; it logs null entries and duplicate identifiers in
    /// m_puzzle_boards, and an empty bonus list or null entries in it.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if ( NumBoards < 1)
            Debug.LogError ("m_puzzle_boards is empty!", this);

        for (int i = 0; i < NumBoards; ++i)
        {
            if (m_puzzle_boards[i] == null)
                Debug.LogError("m_puzzle_boards[" + i + "] puzzle is null", this);
        }
        
        for (int i = 0; i < NumBoards; ++i)
        {
            for (int j = i + 1; j < NumBoards; ++j)
            {
                if (m_puzzle_boards[i].Identifier == m_puzzle_boards[j].Identifier)
                    Debug.LogError("m_puzzle_boards[" + i + "] ---> " + 
                                   m_puzzle_boards[i].name + " ID is duplicated with " + 
                                   m_puzzle_boards[j].name, this);
            }
        }

        if (m_bonus_spawn_boards.Count < 1)
            Debug.LogError("m_bonus_spawn_boards is empty!", this);

        for (int i = 0; i < m_bonus_spawn_boards.Count; ++i)
        {
            if (m_bonus_spawn_boards[i] == null)
                Debug.LogError("m_bonus_spawn_boards[" + i + "] puzzle is null", this);
        }
    }
    
    /// <summary>
    /// Each board builds its lookups before it gets this set's listeners. Board unload clears those
    /// subscriptions, so forwarding stops after unload until init runs again.
    /// </summary>
    private void init_puzzle_boards()
    {
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            board.init();

            board.on_puzzle_board_completed_event += on_board_completed_listener;
            board.on_puzzle_piece_created_event += on_puzzle_piece_created_listener;
            board.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
            board.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
            board.on_puzzle_piece_discarded_event += on_puzzle_piece_discarded_listener;
            board.on_multi_puzzle_piece_created_event += on_multi_puzzle_piece_spawned_listener;
        }
    }
    
    /// <summary>
    /// Every board loads first, so IsComplete reflects saved data when patch_save_data_after_load
    /// runs; the post-load event is raised only after that.
    /// </summary>
    public void load()
    {
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            board.load();
        }

        patch_save_data_after_load();

        if (on_post_puzzle_board_set_load_event != null)
            on_post_puzzle_board_set_load_event();
    }

    public void unload()
    {
        
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            board.unload();
        }
    }
    
    public void save()
    {
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            board.save();
        }
    }

    /// <summary>
    /// Patches at most one spawn counter. Boards are walked in list order, and boards without a
    /// PuzzleBoardSpawnCounter are skipped. The walk stops with no patch as soon as a counter
    /// already has its save key in PlayerPrefs. Otherwise the first board that is not complete, not
    /// locked and has no PuzzleBoardSpawnTimer gets its counter patched.
    /// </summary>
    public void patch_save_data_after_load()
    {
        PuzzleBoardSpawnCounter spawn_counter_to_patch = null;

        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            PuzzleBoardSpawnCounter spawn_counter = board.GetComponent<PuzzleBoardSpawnCounter>();
            
            if (spawn_counter == null)
                continue;

            if (PlayerPrefs.HasKey(spawn_counter.build_spawn_counter_save_key()))
                break;

            // Runs before the IsComplete and IsLocked checks, so a board whose prerequisites are
            // now met counts as unlocked.
            FeaturePrerequisite.unlock_feature_if_all_prerequisites_met(board.gameObject);

            if (board.IsComplete)
                continue;

            if (board.IsLocked)
                continue;

            if (board.GetComponent<PuzzleBoardSpawnTimer>() != null)
                continue;

            spawn_counter_to_patch = spawn_counter;

            break;
        }

        if (spawn_counter_to_patch != null)
        {
            spawn_counter_to_patch.patch_legacy_spawn_counter();
        }
    }
    
    /// <summary>
    /// Returns the first board with a matching Identifier, or null; a duplicate identifier resolves
    /// to the earlier board.
    /// </summary>
    public PuzzleBoard get_board(string board_id)
    {
        return m_puzzle_boards.FirstOrDefault(x => x.Identifier == board_id);
    }

    public PuzzleBoard get_board_by_index(int index)
    {
        if (!m_puzzle_boards.is_index_valid(index))
            return null;

        return m_puzzle_boards[index];
    }
    
    /// <summary>
    /// The first item wins, so later boards spawn only while earlier ones are locked, complete or
    /// yield nothing.
    /// </summary>
    public ItemCollectable get_next_puzzle_item(bool display_only)
    {
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            ItemCollectable item = board.get_puzzle(display_only);
            if (item != null)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Only the first board that is unlocked, incomplete and has a PuzzleBoardSpawnCounter is
    /// asked. If its counter yields nothing the loop breaks, so later boards are not tried on that
    /// call.
    /// </summary>
    public ItemCollectable try_to_spawn_item_via_counter()
    {
        foreach (PuzzleBoard board in m_puzzle_boards)
        {
            if (board.IsLocked ||
                board.IsComplete)
            {
                continue;
            }

            PuzzleBoardSpawnCounter spawner = board.GetComponent<PuzzleBoardSpawnCounter>();

            if (spawner == null)
                continue;

            ItemCollectable item = spawner.try_to_spawn_item_via_counter();

            if (item != null)
                return item;

            break;
        }

        return null;
    }

    /// <summary>
    /// Items spawned here are never display-only, so each board's created events fire for them.
    /// </summary>
    public ItemCollectable try_to_spawn_bonus_piece()
    {
        foreach (PuzzleBoard board in m_bonus_spawn_boards)
        {
            ItemCollectable item = board.try_to_get_item(false);
            if (item != null)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Returns true whenever a board takes the item, even if the board then finds no matching
    /// piece; returns false for null, non-puzzle or unknown-group items.
    /// </summary>
    public bool collect_item(ItemCollectable item)
    {
        PuzzleBoard board_to_collect = get_board_containing_item(item);
        if (board_to_collect != null)
        {
            board_to_collect.collect_item(item);
            return true;
        }
        return false;
    }
    
    public bool gutter_item(ItemCollectable item)
    {
        PuzzleBoard board_to_gutter = get_board_containing_item(item);
        if (board_to_gutter != null)
        {
            board_to_gutter.gutter_item(item);
            return true;
        }
        return false;
    }

    public bool discard_item(ItemCollectable item)
    {
        PuzzleBoard board_to_discard = get_board_containing_item(item);
        if (board_to_discard != null)
        {
            board_to_discard.discard_item(item);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Accepts only items whose SystemId is "Puzzle" and finds the board by GroupId. An item that
    /// names no board has its game object destroyed here, without prepare_for_deletion, so a false
    /// result from the callers can mean the item is already gone.
    /// </summary>
    private PuzzleBoard get_board_containing_item(ItemCollectable item)
    {
        if (item == null)
            return null;
        
        if (item.SystemId != "Puzzle")
            return null;
        
        PuzzleBoard board = get_board(item.GroupId);
        if (board == null)
            GameObject.Destroy(item.gameObject);

        return board;
    }

    /// <summary>
    /// Compares exact Identifiers across the bonus list; returns false for an empty list.
    /// </summary>
    public bool does_a_bonus_board_contain_id(string identifier)
    {
        foreach (PuzzleBoard board in m_bonus_spawn_boards)
        {
            if (identifier == board.Identifier)
                return true;
        }

        return false;
    }

    private void on_board_completed_listener(string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id)
    {
        if (on_puzzle_board_completed_event != null)
        {
            on_puzzle_board_completed_event(board_id, reward_coins, reward_xp, reward_dozer_dollars, metrics_id);
        }
    }

    private void on_puzzle_piece_created_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_puzzle_piece_created_event != null)
        {
            on_puzzle_piece_created_event(board_id, piece_id, metrics_id);
        }
    }

    private void on_multi_puzzle_piece_spawned_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_multi_puzzle_piece_created_event != null)
        {
            on_multi_puzzle_piece_created_event(board_id, piece_id, metrics_id);
        }
    }

    private void on_puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {
        if (on_puzzle_piece_collected_event != null)
        {
            on_puzzle_piece_collected_event(board_id, piece_id, num_collected, is_ride_piece, metrics_id);
        }
    }

    private void on_puzzle_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_puzzle_piece_guttered_event != null)
        {
            on_puzzle_piece_guttered_event(board_id, piece_id, metrics_id);
        }
    }

    /// <summary>
    /// Forwards the discard unchanged; like the board event, it carries no metrics id.
    /// </summary>
    private void on_puzzle_piece_discarded_listener(string board_id, string piece_id)
    {
        if (on_puzzle_piece_discarded_event != null)
        {
            on_puzzle_piece_discarded_event(board_id, piece_id);
        }
    }

    /// <summary>
    /// This function is only here to be used for debugging.  It returns the
    /// first item any bonus board can spawn in a debug build.
    /// </summary>
    public ItemCollectable spawn_next_ride_puzzle_item_debug()
    {
        // Returns null outside debug builds, since each board's debug spawner does.
        foreach (PuzzleBoard board in m_bonus_spawn_boards)
        {
            ItemCollectable item = board.spawn_random_puzzle_debug();
            if (item != null)
                return item;
        }

        return null;
    }
}
