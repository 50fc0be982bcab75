/*
 * A puzzle board component owns an array of puzzle pieces, hands out collectible items for them
 * and tracks how far the board is filled. init builds the lookup dictionaries, load restores each
 * piece's saved state and recomputes percent complete, and save writes it back only while loaded.
 * Spawning goes through try_to_get_item, which takes either the first piece that yields an item or
 * a random piece among the least collected. collect_item, gutter_item and discard_item route an
 * item to its piece by ItemId and raise events. The completion event fires once, on the change
 * from incomplete to complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleBoard : MonoBehaviour
{
    // CONSTANTS ////////////////////////////////////////////////////////////////

    private const int DEFAULT_LEGACY_ID = -1;

    // DELEGATES ////////////////////////////////////////////////////////////////
    
    public delegate void OnPuzzleBoardCompletedDelegate(string puzzle_board_id,
                                                        int    reward_coins,
                                                        int    reward_xp,
                                                        int    reward_dozer_dollars,
                                                        string metrics_id);
    /// <summary>
    /// Signature of the event raised after each successful collect_item, carrying the piece's
    /// collected count after the collection and whether the item was a ride piece.
    /// </summary>
    public delegate void OnPuzzlePieceCollectedDelegate(string puzzle_board_id,
                                                        string puzzle_piece_id,
                                                        int    num_collected,
                                                        bool   is_ride_piece,
                                                        string metrics_id);

    // PROPERTIES ///////////////////////////////////////////////////////////////
    
    // set when everything is successfully loaded
    public bool Loaded { get; set; }

    [SerializeField] private string m_identifier = null;
    [SerializeField] private int    m_puzzle_board_id = PuzzleBoard.DEFAULT_LEGACY_ID;
    [SerializeField] private string m_display_name = null;
    [SerializeField] private string m_metrics_id = null;
    [SerializeField] private bool   m_affects_machine_completion = true;
    [SerializeField] private bool   m_spawns_random_piece = false;
    
    public string Identifier { get { return m_identifier; } }
    public int    LegacyId   { get { return m_puzzle_board_id; } }
    
    [SerializeField] public PuzzleUnlockCallback[] m_unlock_callbacks = null;
    [SerializeField] private PuzzlePiece[] m_puzzle_pieces = null;
    [SerializeField] public ResourceID m_puzzle_board_ui_resource_id = null;
    [SerializeField] private AppType   m_internal_ad_type = AppType.DEFAULT;
    [SerializeField] private bool m_is_impulse_spawn_enabled = false;
    [SerializeField] private bool m_show_locked_dialog_reward_info = false;
    
    /// <summary>
    /// Backing value for DisplayNameValue, refreshed from m_display_name each time that property is
    /// read.
    /// </summary>
    SmartValue<string> m_display_name_out = new SmartValue<string>("DisplayName", string.Empty);
    public string DisplayName { get { return m_display_name; } }
    public SmartValue<string> DisplayNameValue
    {
        get
        {
            m_display_name_out.Value = DisplayName;
            return m_display_name_out;
        }
    }

    /// <summary>
    /// Written only by update_percent_complete, so it reflects the last load or collect rather than
    /// changes made directly to pieces.
    /// </summary>
    SmartValue<bool> m_is_complete = new SmartValue<bool>("IsComplete", false);
    public bool IsComplete { get { return m_is_complete.Value; } }
    public SmartValue<bool> IsCompleteValue{ get { return m_is_complete; } }

    SmartValue<int> m_percent_complete = new SmartValue<int>("PercentComplete", 0);
    public SmartValue<int> PercentCompleteValue { get { return m_percent_complete; } }

    /// <summary>
    /// Reading this property can change state: while the lock reports locked, it first asks
    /// FeaturePrerequisite to unlock the game object if all prerequisites are met, then reads the
    /// lock again. A board can therefore go from locked to unlocked just by being queried, and a
    /// board with no FeatureLock is never locked.
    /// </summary>
    public bool IsLocked { get 
    {
        if (m_feature_lock == null)
        {
            return false;
        }

        if (m_feature_lock.IsLocked)
        {
            FeaturePrerequisite.unlock_feature_if_all_prerequisites_met(this.gameObject);
        }

        return m_feature_lock.IsLocked;
    } }

    /// <summary>
    /// Makes the same unlock attempt as IsLocked; without a FeatureLock it returns the shared
    /// BOOL_FALSE value.
    /// </summary>
    public SmartValue<bool> IsLockedValue { get
    {
        if (m_feature_lock == null)
        {
            return SmartValue<bool>.BOOL_FALSE;
        }

        if (m_feature_lock.IsLocked)
        {
            FeaturePrerequisite.unlock_feature_if_all_prerequisites_met(this.gameObject);
        }

        return m_feature_lock.IsLockedValue;
    } }

    public bool ShowLockedDialogRewardInfo { get { return m_show_locked_dialog_reward_info; } }
    
    public int NumPieces
    {
        get { return m_puzzle_pieces.Length; }
    }
    
    /// <summary>
    /// A piece that can be collected several times contributes each collection here; MaxNumPieces
    /// is the matching upper bound, and update_percent_complete divides one by the other.
    /// </summary>
    public int NumPiecesCollected
    {
        get 
        { 
            int count = 0;
            foreach (PuzzlePiece piece in m_puzzle_pieces)
            {
                count += piece.NumCollected;
            }
            return count;
        }
    }
    
    public int MaxNumPieces
    {
        get 
        { 
            int count = 0;
            foreach (PuzzlePiece piece in m_puzzle_pieces)
            {
                count += piece.NumCollectedMax;
            }
            return count;
        }
    }
    
    public AppType InternalAdType { get { return m_internal_ad_type; } }
    public ResourceID PuzzleBoardUIResource { get { return m_puzzle_board_ui_resource_id; } }
    public bool AffectsMachineCompletion { get { return m_affects_machine_completion; } }
    
    public bool ArePiecesOnField
    {
        get
        {
            foreach (PuzzlePiece piece in m_puzzle_pieces)
            {
                if (piece.IsOnField)
                    return true;
            }
            return false;
        }
    }
    
    public bool HasPiecesToSpawn
    {
        get
        {
            foreach (PuzzlePiece piece in m_puzzle_pieces)
            {
                if (piece.HasPiecesToSpawn)
                    return true;
            }
            return false;
        }
    }

    public bool IsImpulseSpawnEnabled { get { return m_is_impulse_spawn_enabled; } }

    // EVENTS ///////////////////////////////////////////////////////////////////
    
    public event OnPuzzleBoardCompletedDelegate on_puzzle_board_completed_event;
    public event System.Action<string, string, string> on_puzzle_piece_created_event;   
    public event System.Action<string, string, string> on_multi_puzzle_piece_created_event;
    public event OnPuzzlePieceCollectedDelegate on_puzzle_piece_collected_event;
    public event System.Action<string, string, string> on_puzzle_piece_guttered_event;
    public event System.Action<string, string> on_puzzle_piece_discarded_event;
   
    // MEMBERS //////////////////////////////////////////////////////////////////

    private Dictionary<string, int> m_puzzle_piece_index_dictionary = null;
    /// <summary>
    /// Maps a piece LegacyId to its Identifier; built only when m_has_legacy_ids is set, and
    /// otherwise left null.
    /// </summary>
    private Dictionary<int, string> m_legacy_id_piece_identifier_dictionary = null;

    [SerializeField] private bool m_has_legacy_ids = false;

    /// <summary>
    /// Looked up once in Awake; null means IsLocked is always false.
    /// </summary>
    private FeatureLock m_feature_lock = null;
    private bool m_awake_has_run;
    
    // METHODS //////////////////////////////////////////////////////////////////

    void Awake()
    {
        m_feature_lock = GetComponent<FeatureLock>();
        m_awake_has_run = true;
    }

    /// <summary>
    /// Conditional on UNITY_EDITOR, so calls to it are removed from builds without that symbol. It
    /// only logs errors: an unset legacy id, empty names, an empty piece array or null entries, and
    /// duplicate piece identifiers found by pairwise comparison.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (LegacyId == PuzzleBoard.DEFAULT_LEGACY_ID)
            Debug.LogError(name + ": LegacyId is invalid", this);
            
        if (string.IsNullOrEmpty(DisplayName))
            Debug.LogError(name + ": DisplayName is empty", this);

        if (string.IsNullOrEmpty(Identifier))
            Debug.LogError(name + ": Identifier is empty", this);

        if (string.IsNullOrEmpty(m_metrics_id))
            Debug.LogError(name + ": m_metrics_id is invalid", this);

        if (m_puzzle_pieces.Length < 1)
            Debug.LogError("Puzzle[" + Identifier + "] (" + gameObject.name + ") ---> m_puzzle_pieces is empty", this);

        for (int i = 0; i < m_puzzle_pieces.Length; ++i)
        {
            if (m_puzzle_pieces[i] == null)
                Debug.LogError("Puzzle[" + Identifier + "][" + i + "] (" + gameObject.name + ") ---> puzzle = null", this);
        }
        
        for (int i = 0; i < m_puzzle_pieces.Length; ++i)
        {
            for (int j = i + 1; j < m_puzzle_pieces.Length; ++j)
            {
                if (m_puzzle_pieces[i].Identifier == m_puzzle_pieces[j].Identifier)
                    Debug.LogError("Puzzle[" + Identifier + "] (" + gameObject.name + ") ---> " + 
                                   m_puzzle_pieces[i].name + " ID is duplicated with " + m_puzzle_pieces[j].name, this);
            }
        }
    }

    /// <summary>
    /// Must run before get_piece, the item routing methods or get_piece_identifier_from_legacy_id,
    /// because those read the dictionaries built here.
    /// </summary>
    public virtual void init()
    {
        build_puzzle_piece_index_dictionary();
        build_legacy_id_piece_identifier_dictionary();
    }
    
    /// <summary>
    /// A second call returns at once while Loaded is set. Each piece loads its state keyed by this
    /// board's LegacyId and Identifier, and percent complete is recomputed before Loaded becomes
    /// true.
    /// </summary>
    public void load()
    {
        if (Loaded)
            return;

        for (int i = 0; i < m_puzzle_pieces.Length; ++i)
        {
            m_puzzle_pieces[i].load(LegacyId, Identifier);
        }

        update_percent_complete();
        
        Loaded = true;
    }

    /// <summary>
    /// Clears every event's subscribers, including the PuzzleBoardSet listeners attached in its
    /// init, so events stop reaching the set until they are subscribed again.
    /// </summary>
    public void unload()
    {
        on_puzzle_board_completed_event = null;
        on_puzzle_piece_created_event = null;
        on_multi_puzzle_piece_created_event = null;
        on_puzzle_piece_collected_event = null;
        on_puzzle_piece_guttered_event = null;
        on_puzzle_piece_discarded_event = null;

        Loaded = false;
    }
    
    /// <summary>
    /// While not loaded nothing is written, so default piece state never overwrites saved data.
    /// </summary>
    public void save()
    {
        if (!Loaded)
            return;

        for (int i = 0; i < m_puzzle_pieces.Length; ++i)
        {
            m_puzzle_pieces[i].save(Identifier);
        }
    }

    /// <summary>
    /// Helper function to spawn an Item given an Item Identifier (i.e. not associated with a player
    /// earning it through gameplay)
    /// </summary>
    /// <param name="item_id">Identifier for the Item</param>
    /// <param name="display_only">If true, no game logic Components will be attached</param>
    /// <returns>The Item GameObject, or null if it could not be found</returns>
    public ItemCollectable create_item(string item_id, bool display_only)
    {
        PuzzlePiece piece = get_piece(item_id);
        if (piece != null)
        {
            ItemCollectable item = piece.create_item(Identifier, m_metrics_id, display_only);
            // The created event fires only when the piece actually produced an item, and here
            // display_only does not suppress it, unlike in try_to_get_item.
            if (item != null && 
                on_puzzle_piece_created_event != null)
            {
                on_puzzle_piece_created_event(Identifier, item_id, item.MetricsId);
            }
            return item;
        }
                
        return null;
    }

    /// <summary>
    /// Returns null for a locked or complete board. Otherwise it either picks a random
    /// least-collected piece or walks the pieces in array order and takes the first that yields an
    /// item, so earlier pieces are preferred.
    /// </summary>
    public ItemCollectable try_to_get_item(bool display_only = false)
    {
        if (IsLocked ||
            IsComplete)
        {
            return null;
        }

        ItemCollectable item = null;
        PuzzlePiece piece = null;

        if (m_spawns_random_piece)
            item = try_to_get_random_item(display_only);
        else
        {
            for (int i = 0; i < m_puzzle_pieces.Length; ++i)
            {
                piece = m_puzzle_pieces[i];

                item = piece.try_to_get_item(Identifier, m_metrics_id, display_only);
                if (item != null)
                {
                    break;
                }
            }
        }

        // Display-only items raise no created event. On the random path piece is still null here,
        // so it is found again through the item's ItemTypePuzzle ItemId. A piece with
        // NumCollectedMax of 1 raises the single created event; any other maximum raises the multi
        // event.
        if (!display_only && item != null)
        {
            ItemTypePuzzle item_puzzle = (ItemTypePuzzle)item.GetComponent(typeof(ItemTypePuzzle));
            if (piece == null)
                piece = get_piece(item_puzzle.ItemId);
                
            if (piece.NumCollectedMax == 1)
            {
                if (on_puzzle_piece_created_event != null)
                {
                    on_puzzle_piece_created_event(item.GroupId, item.ItemId, item.MetricsId);
                }
            }
            else if (on_multi_puzzle_piece_created_event != null)
            {
                on_multi_puzzle_piece_created_event(item.GroupId, item.ItemId, item.MetricsId);
            }
        }

        return item;
    }

    /// <summary>
    /// Keeps only the spawnable pieces with the lowest NumCollected, then picks one of them at
    /// random. Example with counts 2, 1, 1, 3: the list starts as [2]; the next piece gives diff 1,
    /// so the list becomes [1]; the third ties and is added; the fourth gives diff -2 and is
    /// ignored, leaving the two pieces with count 1.
    /// </summary>
    private ItemCollectable try_to_get_random_item(bool display_only)
    {
        if (m_puzzle_pieces.Length <= 0)
            return null;

        // Get a list of the pieces available
        List<PuzzlePiece> available_pieces = new List<PuzzlePiece>(m_puzzle_pieces.Length);
        for (int i = 0; i < m_puzzle_pieces.Length; ++i)
        {
            PuzzlePiece puzzle_piece = m_puzzle_pieces[i];

            if (puzzle_piece.HasPiecesToSpawn)
            {
                if (available_pieces.Count == 0)
                {
                    available_pieces.Add(puzzle_piece);
                    continue;
                }

                PuzzlePiece cur_piece = available_pieces[0];

                int piece_diff = cur_piece.NumCollected - puzzle_piece.NumCollected;

                if (piece_diff == 0)
                {
                    available_pieces.Add(puzzle_piece);
                }
                else if (piece_diff > 0)
                {
                    available_pieces.Clear();
                    available_pieces.Add(puzzle_piece);
                }
            }
        }

        if (available_pieces.Count <= 0)
            return null;

        // The integer overload of Random.Range excludes its upper bound, so the index stays inside
        // the list.
        int piece_index = Random.Range(0, available_pieces.Count);
        return available_pieces[piece_index].try_to_get_item(Identifier, m_metrics_id, display_only);
    }

    /// <summary>
    /// Integer division truncates, so 7 of 9 gives 700 / 9 = 77, and the board reads 100 and
    /// complete only when every piece is at its maximum. If the collected count exceeds the
    /// maximum, the stored values are left unchanged.
    /// </summary>
    void update_percent_complete()
    {
        if (m_puzzle_pieces.Length == 0)
            return;

        int cur_piece_count = NumPiecesCollected;
        int max_pieces = MaxNumPieces;
        
        if (cur_piece_count > max_pieces)
            return;
        
        int percent_complete = (cur_piece_count * 100) / max_pieces;
        
        if (percent_complete > 100)
            percent_complete = 100;

        m_percent_complete.Value = percent_complete;
        m_is_complete.Value = ((int)m_percent_complete >= 100);
    }
    
    /// <summary>
    /// Ignores null items and items whose GroupId names another board; an item for an unknown piece
    /// is prepared for deletion and destroyed without any event.
    /// </summary>
    public void collect_item(ItemCollectable item)
    {
        if (item == null)
            return;
            
        if (item.GroupId != Identifier)
            return;
        
        PuzzlePiece piece = get_piece(item.ItemId);
        
        if (piece == null)
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
            return;
        }

        bool is_ride = false;
        ItemTypePuzzle item_puzzle = (ItemTypePuzzle)item.gameObject.GetComponent(typeof(ItemTypePuzzle));
        if (item_puzzle != null && item_puzzle.IsRidePiece)
        {
            is_ride = true;
        }
        
        // Completion is captured before collecting, so board_has_been_completed runs only on the
        // transition, and only after the collected event has fired.
        bool was_complete = IsComplete;
        piece.collect_item(item);

        update_percent_complete();

        if( null != on_puzzle_piece_collected_event )
        {
            on_puzzle_piece_collected_event(Identifier, piece.Identifier, piece.NumCollected, is_ride, item.MetricsId);
        }

        if (!was_complete && IsComplete)
            board_has_been_completed();
    }

    /// <summary>
    /// Grants every reward found on the board with argument 0. Only rewards whose exact runtime
    /// type is RewardCoin, RewardXP or RewardDozerDollar are added to the totals; subclasses and
    /// other types are granted but not counted.
    /// </summary>
    private void board_has_been_completed()
    {
        int reward_coins = 0;
        int reward_xp = 0;
        int reward_dozer_dollars = 0;

        RewardBase[] rewards = RewardBase.get_all_rewards(gameObject);
        foreach (RewardBase reward in rewards)
        {
            reward.give_reward(0);
            System.Type reward_type = reward.GetType();
            if (reward_type == typeof(RewardCoin))
            {
                reward_coins += reward.get_reward_amount(0);
            }
            else if (reward_type == typeof(RewardXP))
            {
                reward_xp += reward.get_reward_amount(0);
            }
            else if (reward_type == typeof(RewardDozerDollar))
            {
                reward_dozer_dollars += reward.get_reward_amount(0);
            }
        }

        if( null != on_puzzle_board_completed_event )
        {
            on_puzzle_board_completed_event(Identifier, reward_coins, reward_xp, reward_dozer_dollars, m_metrics_id);
        }
    }
    
    /// <summary>
    /// Unlike collect_item, this does not recompute percent complete. The guttered event fires only
    /// when the piece exists, and an item for an unknown piece is destroyed silently.
    /// </summary>
    public void gutter_item(ItemCollectable item)
    {
        if (item == null)
            return;
            
        if (item.GroupId != Identifier)
            return;
        
        PuzzlePiece piece = get_piece(item.ItemId);

        if (piece != null)
        {
            piece.gutter_item(item);

            if (on_puzzle_piece_guttered_event != null)
            {
                on_puzzle_piece_guttered_event(item.GroupId, item.ItemId, item.MetricsId);
            }
        }
        else
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Routes the item the same way as gutter_item, but the discarded event carries no metrics id.
    /// </summary>
    public void discard_item(ItemCollectable item)
    {
        if (item == null)
            return;

        if (item.GroupId != Identifier)
            return;

        PuzzlePiece piece = get_piece(item.ItemId);

        if (piece == null)
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
            return;
        }

        piece.discard_item(item);

        if (on_puzzle_piece_discarded_event != null)
        {
            on_puzzle_piece_discarded_event(item.GroupId, item.ItemId);
        }
    }
    
    /// <summary>
    /// For Identifier "B1" and suffix "_x" the key is "Puzzle.B1_x"; the suffix is appended as is.
    /// </summary>
    public string build_save_key(string key_suffix)
    {
        return ("Puzzle." + Identifier + key_suffix);
    }

    /// <summary>
    /// The dictionary is reused across calls by clearing it. On a duplicate piece Identifier, Add
    /// throws and the catch ends the loop, so pieces from the duplicate onward are not indexed and
    /// get_piece returns null for any of them with a new identifier.
    /// </summary>
    private void build_puzzle_piece_index_dictionary()
    {
        if (m_puzzle_piece_index_dictionary == null)
            m_puzzle_piece_index_dictionary = new Dictionary<string, int>(m_puzzle_pieces.Length);
        else
            m_puzzle_piece_index_dictionary.Clear();

        try
        {
            for (int i = 0; i < m_puzzle_pieces.Length; ++i)
            {
                m_puzzle_piece_index_dictionary.Add(m_puzzle_pieces[i].Identifier, i);
            }
        }
        catch (System.Exception)
        {
            // Duplicate values cause exception
        }
    }

    /// <summary>
    /// Returns null for an identifier that is not in the index; init must have built the index
    /// first.
    /// </summary>
    public PuzzlePiece get_piece(string piece_id)
    {
        int piece_index = 0;

        if (!m_puzzle_piece_index_dictionary.TryGetValue(piece_id, out piece_index))
        {
            return null;
        }

        return this.m_puzzle_pieces[piece_index];
    }

    /// <summary>
    /// Builds and stops on a duplicate the same way as the identifier index, keyed by piece
    /// LegacyId.
    /// </summary>
    private void build_legacy_id_piece_identifier_dictionary()
    {
        if (!m_has_legacy_ids)
            return;

        if (m_legacy_id_piece_identifier_dictionary == null)
            m_legacy_id_piece_identifier_dictionary = new Dictionary<int, string>(m_puzzle_pieces.Length);
        else
            m_legacy_id_piece_identifier_dictionary.Clear();

        try
        {
            for (int i = 0; i < m_puzzle_pieces.Length; ++i)
            {
                m_legacy_id_piece_identifier_dictionary.Add(m_puzzle_pieces[i].LegacyId, m_puzzle_pieces[i].Identifier);
            }
        }
        catch (System.Exception)
        {
            // Duplicate values cause exception
        }
    }

    /// <summary>
    /// Needs init to have run on a board with m_has_legacy_ids set, since only then does the
    /// dictionary exist; an unknown legacy id returns null.
    /// </summary>
    public string get_piece_identifier_from_legacy_id(int legacy_id)
    {
        string identifier_value = null;

        if (!m_legacy_id_piece_identifier_dictionary.TryGetValue(legacy_id, out identifier_value))
        {
            return null;
        }

        return identifier_value;
    }
    
    public PuzzlePiece get_piece_by_index(int piece_index)
    {
        return m_puzzle_pieces[piece_index];
    }
    
    public ItemCollectable get_puzzle(bool display_only)
    {
        return try_to_get_item(display_only);
    }
    
    /// <summary>
    /// This function is only here to be used for debugging.  It only
    /// returns an item in debug builds.
    /// </summary>
    public ItemCollectable spawn_random_puzzle_debug()
    {
        // Outside debug builds this always returns null; otherwise it runs the normal non-display
        // spawn path, events included.
        if (!Debug.isDebugBuild)
            return null;

        return try_to_get_item(false);
    }

    /// <summary>
    /// A linear search that does not need the init index; returns null when no piece matches.
    /// </summary>
    public ResourceID get_piece_resource_id(string item_id)
    {
        foreach (PuzzlePiece piece in m_puzzle_pieces)
        {
            if (piece.Identifier == item_id)
                return piece.ResourceID;
        }
        return null;
    }

}
