/*
 * Keeps the puzzle board set for the current machine, reacts to puzzle pieces being spawned,
 * collected, guttered and discarded, and shows the matching UI feedback. When a machine is set,
 * PuzzleManager picks a child ResourceLoader by the machine identifier and takes the
 * PuzzleBoardSet from the loaded object. It saves and unloads that set when the machine closes,
 * changes, pauses or quits. The set's events are forwarded through PuzzleManager's own events, so
 * PuzzleManagerUI and other listeners subscribe once and keep working across machine changes.
 * Spawning prefers a regular piece; otherwise a PlayerPrefs-backed counter grants a ride (bonus)
 * piece every few calls. init must run before any other member is used, because it assigns the
 * progression, the unlock level and the loaders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PuzzleManager : MonoBehaviourSingleton<PuzzleManager>
{
    public const string ITEM_SYSTEM_IDENTIFIER = "Puzzle";

    /// <summary>
    /// Applied when a ride piece is guttered: the counter becomes half the current limit,
    /// truncated. With a limit of 21 the counter drops to 10, so the next bonus piece is 11 counter
    /// calls away.
    /// </summary>
    private const float ON_RIDE_PIECE_GUTTERED_BONUS_COUNTER_MULTIPLIER = 0.5f;

    /// <summary>
    /// Added to the bonus limit for each collected ride piece, so each ride piece makes the next
    /// one rarer: a limit of 20 becomes 22, then 24.
    /// </summary>
    private const int ON_RIDE_PIECE_COLLECTED_BONUS_COUNTER_LIMIT_INCREMENT = 2;

    private const float GOOGLE_PLAY_FIRST_PUZZLE_UPDATE_VERSION = 3.2f;

    private const float IPHONE_FIRST_PUZZLE_UPDATE_VERSION = 9.1f;

    private const float IPAD_FIRST_PUZZLE_UPDATE_VERSION = 5f;

    private const string PUZZLES_SAVED_SAVE_KEY = "puzzles_saved";

    /// <summary>
    /// Both bonus counter keys are fixed strings with no machine identifier in them, so the counter
    /// and its limit carry over from one machine to the next.
    /// </summary>
    private const string BONUS_SPAWN_COUNTER_SAVE_KEY = "Puzzle.bonus_spawn_counter";

    private const string BONUS_SPAWN_COUNTER_LIMIT_SAVE_KEY = "Puzzle.bonus_spawn_counter_limit";

    public const int BONUS_SPAWN_COUNTER_LIMIT_DEFAULT = 20;

    /// <summary>
    /// Value the bonus counter is set to when a regular piece spawns while the counter is at or
    /// above BONUS_SPAWN_COUNTER_LIMIT_DEFAULT (the constant, not the current limit).
    /// </summary>
    private const int BONUS_SPAWN_COUNTER_RESET_ON_PUZZLE_COLLECT = 15;

    /// <summary>
    /// Half-width of the random x range used as the absolute spawn x for pieces other than
    /// coindozer ones.
    /// </summary>
    private const float PUZZLE_ITEM_SPAWN_RANGE_MAGNITUDE_X = 0.3f;
    /// <summary>
    /// Set as the initial rigidbody velocity, so a spawned piece starts moving straight down.
    /// </summary>
    private static readonly Vector3 PUZZLE_ITEM_SPAWN_VELOCITY = new Vector3(0f, -1.15f, 0f);

    private const float RIDE_PUZZLE_SPAWN_POS_MODIFIER_Y = 2.5f;
    private const float RIDE_PUZZLE_SPAWN_POS_MODIFIER_Z = -0.2f;

    private const float PRIZE_ITEM_FREEZE_ROTATION_DURATION = 1f;

    // whenever a puzzle piece gets spawned
    public static event Action<string, string, string, PuzzleSpawnType> on_puzzle_piece_spawned_event = null;

    /// <summary>
    /// Registered in init under "PuzzleSystemUnlockLevel" and read live by IsPuzzleSystemLocked, so
    /// lowering its Value unlocks the system at once.
    /// </summary>
    private NamedValueInt m_puzzle_system_unlock_level;

    /// <summary>
    /// Mirror of IsPuzzleSystemLocked published in the registry; it is refreshed only by
    /// on_level_change_listener.
    /// </summary>
    private NamedValueBool m_is_puzzle_system_locked;

    [SerializeField]
    private RigidBodySetting m_spawn_puzzle_temporary_rigid_body_setting;

    // Puzzle Board to spawn the item from when system is unlocked
    [SerializeField]
    private string m_first_puzzle_board;

    // First Puzzle Item to spawn when system is unlocked. Should be a Regular Random in first puzzle board.
    [SerializeField]
    private string m_first_puzzle_item;

    // Dictionary that holds legacy id's and board identifiers to map purchased board unlocks to board identifier
    Dictionary<int, string> m_legacy_id_board_identifier_dictionary;


    // Keep track of the amount of spawns through tilt
    private int m_bonus_spawn_counter;

    // The base limit at which a piece is guaranteed to spawn through spawn_via_counter function 
    // The spawn_counter_limit is determined by the base value BONUS_SPAWN_COUNTER_DEFAULT, which gradually increases as the player collects ride pieces.
    private int m_bonus_spawn_counter_limit;

    //progression
    private Progression m_progression;

    //current puzzle board
    private PuzzleBoardSet m_current_puzzle_board_set;

    //loaders to fetch puzzle boards
    private ResourceLoader[] m_puzzle_set_loaders;

    /// <summary>
    /// Loader that produced the current set; it is kept so unload_puzzle_board_set can release the
    /// loaded resource, and it is null when no set is loaded.
    /// </summary>
    private ResourceLoader m_current_puzzle_board_set_loader;

    public bool CanPurchaseImpulseSpawnWithDozerDollars { get; private set; }

    public bool CanPurchaseImpulseSpawnWithAds { get; private set; }

    public bool IsPuzzleSystemLoaded { get { return (m_current_puzzle_board_set != null); } }

    /// <summary>
    /// Requires init to have assigned m_progression and the unlock level first; before that it
    /// throws a NullReferenceException.
    /// </summary>
    public bool IsPuzzleSystemLocked { get { return m_progression.CurrentLevel < m_puzzle_system_unlock_level.Value; } }

    /// <summary>
    /// This and the other Current*, ArePiecesOnField and HasPiecesToSpawn properties dereference
    /// the current set, so callers should check IsPuzzleSystemLoaded while no machine is set.
    /// </summary>
    public int CurrentNumBoards { get { return m_current_puzzle_board_set.NumBoards; } }

    public PuzzleBoardSet CurrentPuzzleBoardSet { get { return m_current_puzzle_board_set; } }

    public int CurrentNumPiecesCollected { get { return m_current_puzzle_board_set.NumPiecesCollected; } }

    public int CurrentMaxNumPieces { get { return m_current_puzzle_board_set.MaxNumPieces; } }

    public int CurrentNumBoardsCompleted { get { return m_current_puzzle_board_set.NumBoardsCompleted; } }

    public bool ArePiecesOnField { get { return m_current_puzzle_board_set.ArePiecesOnField; } }

    public bool HasPiecesToSpawn { get { return m_current_puzzle_board_set.HasPiecesToSpawn; } }

    public int SpawnCounter { get { return m_bonus_spawn_counter; } }
    



    public event Action on_puzzle_system_unlocked_event;
    public event PuzzleBoard.OnPuzzleBoardCompletedDelegate on_puzzle_board_completed_event;
    public event Action<string, string, string> on_puzzle_piece_created_event;
    public event Action<string, string, string> on_multi_puzzle_piece_created_event;
    public event PuzzleBoard.OnPuzzlePieceCollectedDelegate on_puzzle_piece_collected_event;
    public event Action<string, string, string> on_puzzle_piece_guttered_event;
    public event Action<string, string> on_puzzle_piece_discarded_event;
    
    public enum PuzzleSpawnType
    {
        Normal = 0,
        SystemUnlocked = 1,
        BoardUnlocked = 2,
        TimerDone = 3,
        TimerPaid = 4,
        ImpulseSpawn = 5,
        Reward = 6,
        Cheat = 7,
    }

    /// <summary>
    /// Registers the singleton in Awake, so PuzzleManager.Instance is set before any other
    /// component's init runs.
    /// </summary>
    private void Awake()
    {
        MonoBehaviourSingleton<PuzzleManager>.Instance = this;
    }

    public void init(Progression progression)
    {
        m_progression = progression;

        // The unlock level must be assigned before the next statement, because
        // IsPuzzleSystemLocked reads it.
        this.m_puzzle_system_unlock_level = NamedValueRegistry.Root.set_int("PuzzleSystemUnlockLevel",
                                                                            ABVariables.PUZZLE_UNLOCK_LEVEL.Value);

        this.m_is_puzzle_system_locked = NamedValueRegistry.Root.set_bool("PuzzleManager.IsPuzzleSystemLocked",
                                                                          this.IsPuzzleSystemLocked);
        
        // The level listener is only needed while locked; it removes itself once the unlock
        // threshold is crossed.
        if (m_progression.CurrentLevel < m_puzzle_system_unlock_level.Value)
        {
            Progression.on_level_change_event += on_level_change_listener;
        }

        // Each child loader's LoaderID is matched against a machine identifier in get_board_set,
        // so one loader is expected per machine that has puzzles.
        m_puzzle_set_loaders = GetComponentsInChildren<ResourceLoader>();

        MachineProxy.on_post_machine_set_event += on_post_machine_set_listener;
            
        MachineProxy.on_machine_close_event += on_machine_close_listener;

        // Self-subscription that spawns the first piece when the system unlocks; the listener
        // removes itself after it runs.
        on_puzzle_system_unlocked_event += on_puzzle_system_unlocked_listener;

        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
    }
    
    [System.Diagnostics.ConditionalAttribute ("UNITY_EDITOR")]
    void validity_checks ()
    {
        if (string.IsNullOrEmpty(m_first_puzzle_board))
        {
            Debug.LogError("PuzzleManager: m_first_puzzle_board is invalid!", this);
        }

        if (string.IsNullOrEmpty(m_first_puzzle_item))
        {
            Debug.LogError("PuzzleManager: m_first_puzzle_item is invalid!", this);
        }
    }
   
    /// <summary>
    /// A null machine leaves the current set loaded rather than unloading it.
    /// </summary>
    void on_post_machine_set_listener(Machine machine)
    {
        if (machine == null)
        {
            return;
        }
        init_puzzle_board_set(machine);
    }

    private void on_machine_close_listener()
    {
        if (m_current_puzzle_board_set != null)
        {
            save ();

            unload_puzzle_board_set ();
        }
    }

    /// <summary>
    /// The unload must happen before get_board_set, since get_board_set overwrites
    /// m_current_puzzle_board_set_loader and unloading afterwards would release the new set's
    /// resource. The six subscriptions below mirror the six removals in unload_puzzle_board_set,
    /// and load runs last so the set's saved state and the bonus counters apply to the set that is
    /// now current.
    /// </summary>
    public void init_puzzle_board_set(Machine machine)
    {
        // Check if a puzzle board is already initialized
        if (m_current_puzzle_board_set != null)
        {
            // Save the current board
            save();

            // unload the current board
            unload_puzzle_board_set();
        }

        PuzzleBoardSet board = get_board_set(machine.Identifier);
        
        if (board == null)
        {
            return;
        }
        
        if (board == m_current_puzzle_board_set)
        {
            return;
        }
        
        board.init();

        m_current_puzzle_board_set = board;

        m_current_puzzle_board_set.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
        m_current_puzzle_board_set.on_puzzle_piece_created_event += on_puzzle_piece_created_listener;
        m_current_puzzle_board_set.on_multi_puzzle_piece_created_event += on_multi_puzzle_piece_spawned_listener; 
        m_current_puzzle_board_set.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
        m_current_puzzle_board_set.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
        m_current_puzzle_board_set.on_puzzle_piece_discarded_event += on_puzzle_piece_discarded_listener;

        load();
    }

    /// <summary>
    /// Releases the loader resource and detaches every forwarding handler, so a discarded set can
    /// no longer raise events through this manager.
    /// </summary>
    private void unload_puzzle_board_set()
    {
        if (m_current_puzzle_board_set == null)
        {
            return;
        }

        if (m_current_puzzle_board_set_loader != null)
        {
            m_current_puzzle_board_set_loader.unload();
            m_current_puzzle_board_set_loader = null;
        }

        m_current_puzzle_board_set.on_puzzle_board_completed_event -= on_puzzle_board_completed_listener;
        m_current_puzzle_board_set.on_puzzle_piece_created_event -= on_puzzle_piece_created_listener;
        m_current_puzzle_board_set.on_multi_puzzle_piece_created_event -= on_multi_puzzle_piece_spawned_listener;
        m_current_puzzle_board_set.on_puzzle_piece_collected_event -= on_puzzle_piece_collected_listener;
        m_current_puzzle_board_set.on_puzzle_piece_guttered_event -= on_puzzle_piece_guttered_listener;
        m_current_puzzle_board_set.on_puzzle_piece_discarded_event -= on_puzzle_piece_discarded_listener;

        m_current_puzzle_board_set = null;
    }

    /// <summary>
    /// Returns null when group_id names no board in the current set; otherwise the board builds the
    /// item, and display_only is passed through unchanged.
    /// </summary>
    public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
    {
        PuzzleBoard board = get_board(group_id);

        if (board != null)
        {
            return board.create_item(item_id, display_only);
        }

        return null;
    }
    
    /// <summary>
    /// Passes true to the set, while spawn_next_puzzle_item passes false for the same lookup; this
    /// one returns the prefab without spawning it.
    /// </summary>
    public ItemCollectable get_next_puzzle_prefab()
    {
        return m_current_puzzle_board_set.get_next_puzzle_item(true);
    }
    
    public void spawn_next_puzzle_item(PuzzleSpawnType spawn_type = PuzzleSpawnType.Normal)
    {
        ItemCollectable prefab = m_current_puzzle_board_set.get_next_puzzle_item(false);
        if (prefab != null)
        {
            spawn_puzzle_item(prefab as ItemTypePuzzle, spawn_type);
        }
    }

    // Method Returns True if an item was created, else, false
    public bool try_to_spawn_item_via_counter()
    {
        // Returns false without touching the counter while a piece is already on the field or the
        // system is locked, so the bonus counter only advances on calls that could actually spawn.
        if (this.ArePiecesOnField || this.IsPuzzleSystemLocked)
        {
            return false;
        }

        // Try to spawn a item that belongs to a non-bonus board
        ItemCollectable prefab = m_current_puzzle_board_set.try_to_spawn_item_via_counter();
        
        if(prefab != null)
        {
            // Example: the counter sits at 23 and a regular piece spawns, so the counter drops to
            // 15. A counter of 19 is left as it is.
            if (this.m_bonus_spawn_counter >= BONUS_SPAWN_COUNTER_LIMIT_DEFAULT)
                this.m_bonus_spawn_counter = BONUS_SPAWN_COUNTER_RESET_ON_PUZZLE_COLLECT;

            spawn_puzzle_item(prefab as ItemTypePuzzle, PuzzleSpawnType.Normal);

            return true;
        }

        //No pieces were found in any non-bonus boards

        //Try to spawn a piece that belongs to a bonus board (Ride Puzzle)
        if(this.should_spawn_bonus_piece())
        {
            prefab = m_current_puzzle_board_set.try_to_spawn_bonus_piece();

            if (prefab != null)
            {
                spawn_puzzle_item(prefab as ItemTypePuzzle, PuzzleSpawnType.Normal);
                return true;
            }
        }

        return false;
    }    

    /// <summary>
    /// The limit only grows when the set reports that it accepted the item, and activators fire
    /// only in that case as well.
    /// </summary>
    public void collect_item(ItemCollectable item)
    {
        bool was_item_collected = m_current_puzzle_board_set.collect_item(item);

        if (!was_item_collected)
        {
            return;
        }

        // Puzzle item collected was a ride piece
        if(m_current_puzzle_board_set.does_a_bonus_board_contain_id(item.GroupId))
        {
            this.m_bonus_spawn_counter_limit += ON_RIDE_PIECE_COLLECTED_BONUS_COUNTER_LIMIT_INCREMENT;
        }

        Activator.activate_all_activators(item, Activator.TriggerType.OnCollection);
    }

    public void gutter_item(ItemCollectable item)
    {
        bool was_item_gutter = m_current_puzzle_board_set.gutter_item(item);
        
        if(!was_item_gutter)
        {
            return;
        }

        // Puzzle item guttered was a ride piece
        if(m_current_puzzle_board_set.does_a_bonus_board_contain_id(item.GroupId))
        {
            // Example: with limit 20 a guttered ride piece sets the counter to 10, so a
            // replacement ride piece comes after 10 more counter calls instead of a full 20.
            this.m_bonus_spawn_counter = (int)(this.m_bonus_spawn_counter_limit * PuzzleManager.ON_RIDE_PIECE_GUTTERED_BONUS_COUNTER_MULTIPLIER);
        }

        Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);
    }

    /// <summary>
    /// Unlike collect and gutter, discarding leaves both bonus counter values unchanged and fires
    /// no activators.
    /// </summary>
    public void discard_item(ItemCollectable item)
    {
        m_current_puzzle_board_set.discard_item(item);
    }

    /// <summary>
    /// Legacy keys are copied first so that the GetInt calls below read the migrated values. The
    /// requirement patch runs after the set has loaded because it edits a board inside that set.
    /// </summary>
    private void load()
    {
        patch_save_data_before_load();

        this.m_current_puzzle_board_set.load();

        // Defaults used when no save exists: counter 0, limit BONUS_SPAWN_COUNTER_LIMIT_DEFAULT.
        this.m_bonus_spawn_counter = PlayerPrefs.GetInt(BONUS_SPAWN_COUNTER_SAVE_KEY, 0);

        this.m_bonus_spawn_counter_limit = PlayerPrefs.GetInt(BONUS_SPAWN_COUNTER_LIMIT_SAVE_KEY, BONUS_SPAWN_COUNTER_LIMIT_DEFAULT);

        patch_puzzle_requirement_data();
    }

    /// <summary>
    /// Safe to call at any time: with no set loaded nothing is written, so pausing or quitting
    /// without a machine keeps the last saved counters.
    /// </summary>
    private void save()
    {
        if (m_current_puzzle_board_set == null)
        {
            return;
        }

        this.m_current_puzzle_board_set.save();

        PlayerPrefs.SetInt(BONUS_SPAWN_COUNTER_SAVE_KEY, this.m_bonus_spawn_counter);
        PlayerPrefs.SetInt(BONUS_SPAWN_COUNTER_LIMIT_SAVE_KEY, this.m_bonus_spawn_counter_limit);
    }

    /// <summary>
    /// Each legacy value is copied only when the new key is absent, so an existing value under the
    /// new key is never overwritten. The legacy keys themselves are kept.
    /// </summary>
    private void patch_save_data_before_load()
    {
        //Added 2 new constants in order to carry over the data from the old save system on legacy formats

        if(PlayerPrefs.HasKey("Ride_Puzzle_spawn_counter_limit"))
        {
            if (!PlayerPrefs.HasKey(BONUS_SPAWN_COUNTER_LIMIT_SAVE_KEY))
            {
                int save_value = PlayerPrefs.GetInt("Ride_Puzzle_spawn_counter_limit");
                
                PlayerPrefs.SetInt(BONUS_SPAWN_COUNTER_LIMIT_SAVE_KEY, save_value);
            }
        }
        
        
        if(PlayerPrefs.HasKey("Ride_Puzzle_spawn_counter"))
        {
            if (!PlayerPrefs.HasKey(BONUS_SPAWN_COUNTER_SAVE_KEY))
            {
                int save_value = PlayerPrefs.GetInt("Ride_Puzzle_spawn_counter");
                
                PlayerPrefs.SetInt(BONUS_SPAWN_COUNTER_SAVE_KEY, save_value);
            }
        }
    }

    private void patch_puzzle_requirement_data()
    {
        // The flag is written by set_no_puzzle_system_requirements_debug; any value other than 1
        // leaves the requirements alone.
        if (PlayerPrefs.GetInt("No_Puzzle_Requirements", 0) == 1)
        {
            m_puzzle_system_unlock_level.Value = 0;
            // Only the board with identifier "coindozer" has its XP prerequisite lowered; if the
            // current set has no such board, the unlock level is still zeroed.
            PuzzleBoard cd_board = get_board("coindozer");
            
            if (cd_board == null)
            {
                return;
            }
            
            FeaturePrerequisiteXpLevel cd_board_min_lvl = cd_board.GetComponent<FeaturePrerequisiteXpLevel>();
            
            if (cd_board_min_lvl != null)
            {
                cd_board_min_lvl.XpMinLevel = 0;
            }
        }
    }

    /// <summary>
    /// Reuses one dictionary and clears it on each call, so mappings from a previous set never
    /// remain. It stays empty unless the current set's Identifier is exactly "RedBrick".
    /// </summary>
    public void build_legacy_id_identifier_dictionary()
    {
        if(m_legacy_id_board_identifier_dictionary == null)
        {
            m_legacy_id_board_identifier_dictionary = new Dictionary<int, string>(10);
        }
        else
        {
            m_legacy_id_board_identifier_dictionary.Clear();
        }

        if(this.m_current_puzzle_board_set == null || this.m_current_puzzle_board_set.Identifier != "RedBrick")
        {
            return;
        }

        //The RedBrick is the only board on the OLD GAME with obsolete Puzzle ID's

        foreach(PuzzleBoard board in this.m_current_puzzle_board_set.PuzzleBoards)
        {
            // Indexer assignment means that when two boards share a LegacyId, the one iterated
            // last wins instead of an exception being thrown.
            m_legacy_id_board_identifier_dictionary [board.LegacyId] = board.Identifier;
        }
    }

    /// <summary>
    /// Precondition: build_legacy_id_identifier_dictionary must have run at least once, because the
    /// dictionary is created there. An unknown id returns null.
    /// </summary>
    public string get_board_identifier_from_legacy_id(int legacy_id)
    {
        string board_id = null;
        if(!m_legacy_id_board_identifier_dictionary.TryGetValue(legacy_id,out board_id))
        {
            return null;
        }

        return board_id;
    }

    public PuzzleBoard get_board(string board_id)
    {
        return m_current_puzzle_board_set.get_board(board_id);
    }

    /// <summary>
    /// Linear scan where the first loader whose LoaderID equals the machine identifier wins. If
    /// that loader yields no object, null is returned and the loader field is not set. Note that
    /// load is called on the loader before its result is checked.
    /// </summary>
    private PuzzleBoardSet get_board_set(string board_set_id)
    {
        int loader_count = m_puzzle_set_loaders.Length;
        for(int i = 0; i < loader_count; i++)
        {
            if(board_set_id == m_puzzle_set_loaders [i].LoaderID)
            {
                GameObject board_set = m_puzzle_set_loaders [i].load();
        
                if(board_set == null)
                {
                    return null;
                }

                m_current_puzzle_board_set_loader = m_puzzle_set_loaders [i];
                return board_set.GetComponent<PuzzleBoardSet>();
            }
        }

        return null;
    }

    public PuzzleBoard get_board_by_index(int index)
    {
        return m_current_puzzle_board_set.get_board_by_index(index);
    }

    // Method responsible for updating the internal counter
    // Returns true and resets the counter once it reaches the limit
    private bool should_spawn_bonus_piece()
    {
        this.m_bonus_spawn_counter += 1;

        if (this.m_bonus_spawn_counter >= this.m_bonus_spawn_counter_limit)
        {
            this.m_bonus_spawn_counter = 0;
            return true;
        }

        return false;
    }

    #region Listeners

    private void on_level_change_listener(int new_level, int old_level)
    {
        m_is_puzzle_system_locked.Value = this.IsPuzzleSystemLocked;

        // Fires only on the call that crosses the threshold. With an unlock level of 5, a change
        // from 4 to 5 fires, but a change from 5 to 6 does not. The new_level > 1 clause means an
        // unlock level of 0 or 1 never fires through this path.
        if (old_level < m_puzzle_system_unlock_level.Value && new_level >= m_puzzle_system_unlock_level.Value && new_level > 1)
        {
            if (on_puzzle_system_unlocked_event != null)
            {
                on_puzzle_system_unlocked_event();
            }

            Progression.on_level_change_event -= on_level_change_listener;
        }
    }

    /// <summary>
    /// This and the following listeners forward the current set's events through PuzzleManager's
    /// own events, so outside subscribers survive board set swaps.
    /// </summary>
    void on_puzzle_board_completed_listener(string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id)
    {
        if (on_puzzle_board_completed_event != null)
        {
            on_puzzle_board_completed_event(board_id, reward_coins, reward_xp, reward_dozer_dollars, metrics_id);
        }
    }

    void on_puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {
        if (on_puzzle_piece_collected_event != null)
        {
            on_puzzle_piece_collected_event(board_id, piece_id, num_collected, is_ride_piece, metrics_id);
        }
    }

    void on_puzzle_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_puzzle_piece_guttered_event != null)
        {
            on_puzzle_piece_guttered_event(board_id, piece_id, metrics_id);
        }
    }

    void on_puzzle_piece_discarded_listener(string board_id, string piece_id)
    {
        if (on_puzzle_piece_discarded_event != null)
        {
            on_puzzle_piece_discarded_event(board_id, piece_id);
        }
    }

    void on_puzzle_piece_created_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_puzzle_piece_created_event != null)
        {
            on_puzzle_piece_created_event(board_id, piece_id, metrics_id);
        }
    }

    void on_multi_puzzle_piece_spawned_listener (string board_id, string piece_id, string metrics_id)
    {
        if (this.on_multi_puzzle_piece_created_event != null)
        {
            this.on_multi_puzzle_piece_created_event (board_id, piece_id, metrics_id);
        }
    }

    /// <summary>
    /// Saving on pause as well as on quit means counter progress is written even when the
    /// application is terminated while paused.
    /// </summary>
    private void on_application_pause_listener(bool start_new_session_on_next_resume)
    {
        save();
    }

    private void on_application_quit_listener()
    {
        save();
    }

    #endregion Listeners
    
    #region Lighting helper methods

    /// <summary>
    /// Returns silently when there is no machine, no item or no transform. The spawned event is
    /// raised after positioning but before the rigidbody check, so a piece without a Rigidbody is
    /// announced but never given a velocity or added to ItemStorage.
    /// </summary>
    public void spawn_puzzle_item(ItemTypePuzzle item_type_puzzle, PuzzleSpawnType spawn_type)
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        if (item_type_puzzle == null)
        {
            return;
        }

        Transform item_transform = item_type_puzzle.transform;
        
        if (item_transform == null)
        {
            return;
        }
        
        adjust_puzzle_piece_spawn_position(item_type_puzzle);

        if (PuzzleManager.on_puzzle_piece_spawned_event != null)
        {
            PuzzleManager.on_puzzle_piece_spawned_event(item_type_puzzle.GroupId
                                                             , item_type_puzzle.ItemId
                                                             , item_type_puzzle.MetricsId
                                                             , spawn_type);
        }

        Rigidbody item_rigidbody = item_type_puzzle.GetComponent<Rigidbody>();

        if (item_rigidbody == null)
        {
            return;
        }
        
        item_rigidbody.velocity = PUZZLE_ITEM_SPAWN_VELOCITY;

        // The temporary rigidbody setting from the inspector is applied with 1.0f as the third
        // argument; the velocity is set just before this call.
        RigidBodySettingsApplier.apply_temporary_setting(item_rigidbody
                                                          , this.m_spawn_puzzle_temporary_rigid_body_setting
                                                          , 1.0f);

        MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable (item_type_puzzle);
    }

    // Try to unify spawning logic across puzzle pieces
    private void adjust_puzzle_piece_spawn_position(ItemTypePuzzle item_type_puzzle)
    {
        // The default position comes from the machine's "TrinketSpawnTransform"; the machine must
        // provide that named transform, and coindozer pieces also need
        // "CoinDozerPuzzlePieceTransform".
        Vector3 gutter_position = MachineProxy.CurrentMachine.get_named_transform("TrinketSpawnTransform").position;

        if (item_type_puzzle.GroupId == "coindozer")
        {
            gutter_position = MachineProxy.CurrentMachine.get_named_transform("CoinDozerPuzzlePieceTransform").position;
        }
        else
        {
            // This replaces x instead of offsetting it, so non-coindozer pieces land between -0.3
            // and 0.3 in world x whatever the transform's own x is.
            gutter_position.x = UnityEngine.Random.Range(-PUZZLE_ITEM_SPAWN_RANGE_MAGNITUDE_X, PUZZLE_ITEM_SPAWN_RANGE_MAGNITUDE_X);

            if (item_type_puzzle.IsRidePiece)
            {
                // Ride pieces are placed 2.5 higher and 0.2 further along negative z than regular
                // pieces.
                gutter_position.y += RIDE_PUZZLE_SPAWN_POS_MODIFIER_Y;
                gutter_position.z += RIDE_PUZZLE_SPAWN_POS_MODIFIER_Z;
            }
        }

        item_type_puzzle.transform.position = gutter_position;
    }

    #endregion Utility Functions

    //when the puzzle system unlocks, spawn the first puzzle item
    public void on_puzzle_system_unlocked_listener()
    {
        // No point in spawning puzzle item for gutter machine
        if (!MachineProxy.HasCurrentMachine || MachineProxy.CurrentMachine.MachineType != MachineType.First)
        {
            // The early return leaves this listener subscribed, so it runs again on a later unlock
            // event; it only unsubscribes after reaching the spawn path.
            return;
        }

        // Uses the inspector-set board and item identifiers; create_item returns null if that
        // board is not in the current set, in which case nothing spawns but the listener still
        // unsubscribes.
        ItemCollectable new_piece = create_item(m_first_puzzle_board, m_first_puzzle_item);

        if (new_piece != null)
        {
            spawn_puzzle_item(new_piece as ItemTypePuzzle, PuzzleSpawnType.SystemUnlocked);
        }
            
        on_puzzle_system_unlocked_event -= on_puzzle_system_unlocked_listener;
    }

    /// <summary>
    /// Precondition: group_id must name a board in the current set, since the board is dereferenced
    /// without a null check.
    /// </summary>
    public ResourceID get_resource_id_from_piece_id(string group_id, string item_id)
    {
        PuzzleBoard board = m_current_puzzle_board_set.get_board(group_id);
        return board.get_piece_resource_id(item_id);
    }

    #region DEBUG UTILITIES

    /// <summary>
    /// Will store a value telling that there are no puzzle requirements and prerequisite. (MUST RELOAD PUZZLE BOARD SET OR RESTART CLIENT)
    /// <para>- It will be possible to spawn Coin Dozer pieces, Set puzzle unlock level to 0. (should unlock the first puzzle board)</para>
    /// </summary>
    [System.Diagnostics.Conditional ("DEBUG")]
    public void set_no_puzzle_system_requirements_debug()
    {
        // The flag persists in PlayerPrefs, so the relaxed requirements are applied again by every
        // later load.
        PlayerPrefs.SetInt ("No_Puzzle_Requirements", 1);

        patch_puzzle_requirement_data ();
    }

    [System.Diagnostics.Conditional ("DEBUG")]
    public void spawn_ride_puzzle_item_debug()
    {
        ItemCollectable new_piece = m_current_puzzle_board_set.spawn_next_ride_puzzle_item_debug();
        
        if (new_piece != null)
        {
            spawn_puzzle_item(new_piece as ItemTypePuzzle, PuzzleSpawnType.Cheat);
        }
    }

    #endregion DEBUG UTILITIES
}

/// <summary>
/// Listens to PuzzleManager events to play sounds and request popups, and remembers which board
/// dialog to open once the next screen change finishes.
/// </summary>
public class PuzzleManagerUI : MonoBehaviour
{
    public event Action<PuzzlePiece> piece_collected_scrolling_event;

    //popup for puzzle complete
    private const string PUZZLE_COMPLETE_POPUP = "PuzzleCompleted";

    //when the player earns dozer dollars
    private const string DOZER_DOLLARS_AWARD_POPUP = "DozerDollars";

    //if the player unlocks the puzzle system, notify in a popup
    private const string PUZZLES_UNLOCKED_POPUP = "PuzzlesUnlocked";

    [SerializeField]
    protected GameObject m_dialog_unlocked_puzzle_spawn_with_dozer_dollars;					// Popup displayed to player when a puzzle board could do instant spawn won't dozer dollars or ads

    //if the player is currently getting scrolled to a puzzle piece
    private static bool s_ignore_player_redirects = false;

    //scrolling panel filter for the puzzle piece that was just collected
    private string m_scrolling_panel_target;

    private PuzzleManager m_puzzle_manager;
    private DialogManager m_dialog_manager;
    private PopupManager m_popup_manager;
    private Menus m_menus;

    /// <summary>
    /// Board whose UI dialog is opened on the next screen change; it is cleared after opening, so
    /// each collection opens the dialog at most once.
    /// </summary>
    private PuzzleBoard m_board_to_open_after_screen_change;
    

    public static bool IgnorePlayerRedirects
    {
        get
        {
            return s_ignore_player_redirects;
        }
        set
        {
            s_ignore_player_redirects = value;
        }
    }

    public string ScrollingPanelTarget
    {
        get
        {
            return this.m_scrolling_panel_target;
        }
        set
        {
            this.m_scrolling_panel_target = value;
        }
    }

	void Awake () 
	{
        
	}
        
    
    [System.Diagnostics.ConditionalAttribute ("UNITY_EDITOR")]
    void validity_checks ()
    {   
        if (m_dialog_unlocked_puzzle_spawn_with_dozer_dollars == null)
        {
            Debug.LogError(this.gameObject.name + ": m_dialog_unlocked_puzzle_spawn_with_dozer_dollars is not hooked up.", this);
        }
    }

	/// <summary>
	/// Must run after PuzzleManager.init, because the subscriptions target that instance. The
	/// screen change listener is static, so it also fires for screen changes not caused by a
	/// collection.
	/// </summary>
	public void init (PuzzleManager puzzle_manager, DialogManager dialog_manager, Menus menus, PopupManager popup_manager)
	{
		m_puzzle_manager = puzzle_manager;
		m_dialog_manager = dialog_manager;
        m_popup_manager = popup_manager;
        m_menus = menus;

        m_puzzle_manager.on_puzzle_system_unlocked_event += on_puzzle_system_unlocked_listener;
        m_puzzle_manager.on_puzzle_board_completed_event += puzzle_board_completed_listener;
        m_puzzle_manager.on_puzzle_piece_collected_event += puzzle_piece_collected_listener; 

        Menus.on_after_screen_change_event += on_after_screen_change_listener;

	}

    public void puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.PrizeReceived);

        if (s_ignore_player_redirects)
        {
            return;
        }

        //If the puzzle manager UI is redirecting to a colleciton, open the puzzle screen 
        m_menus.try_to_open_puzzle_screen();

        PuzzleBoard board = m_puzzle_manager.get_board(board_id);

        if (board != null)
        {
            PuzzlePiece piece = board.get_piece(piece_id);
            if (piece != null)
            {
                this.ScrollingPanelTarget = piece.ScrollingPanelTarget;

                if(this.piece_collected_scrolling_event != null)
                {
                    this.piece_collected_scrolling_event(piece);
                }
            }

            //prepare to open the puzzle UI once menu transition is done
            if (board.PuzzleBoardUIResource.IsValid)
            {
                m_board_to_open_after_screen_change = board;
            }
        }

        // The count is read after the set has recorded this piece, so the interstitial is enabled
        // from the second collected piece in the set onward, never for the first.
        if (m_puzzle_manager.CurrentNumPiecesCollected > 1)
        {
            Interstitial interstitial = InterstitialInfo.get_placement("PuzzlePieceCollectedInterstitial");
            if (interstitial != null)
            {
                interstitial.enable();
            }
        }
    }

    void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
    {
        load_new_screen_if_available();
    }

    /// <summary>
    /// When the board has a FeatureUnlockWithDozerDollars component, the dozer-dollar dialog is
    /// opened before the board's own dialog, and both go through open requests in that order.
    /// </summary>
    public void load_new_screen_if_available()
    {
        if (m_board_to_open_after_screen_change != null)
        {
            ResourceID dialog_to_load = m_board_to_open_after_screen_change.PuzzleBoardUIResource;
            
            FeatureUnlockWithDozerDollars board_feature_unlock_dozer_dollars = m_board_to_open_after_screen_change.GetComponent<FeatureUnlockWithDozerDollars>();

            if (board_feature_unlock_dozer_dollars != null)
            {
                PuzzleBoardUI.open_dozer_dollar_unlocked_board_dialog(m_board_to_open_after_screen_change, board_feature_unlock_dozer_dollars, this.m_dialog_unlocked_puzzle_spawn_with_dozer_dollars);
            }

            m_dialog_manager.open_from_id(dialog_to_load);
            m_board_to_open_after_screen_change = null;
        }
    }

    void puzzle_board_completed_listener(string board_id, int coin_reward, int xp_reward, int dozer_dollar_reward, string metrics_id)
    {
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CollectionUnlocked);

        // The completion popup is requested with true and the dozer dollars popup with false, so
        // only the completion popup uses the true setting.
        m_popup_manager.request_popup(true, PopupManager.PopupLocations.Center, PUZZLE_COMPLETE_POPUP, "Generic");

        if (dozer_dollar_reward > 0)
        {
            m_popup_manager.request_popup(false, PopupManager.PopupLocations.Center, MonoBehaviourSingleton<DozerDollarManager>.Instance.PopupName, MonoBehaviourSingleton<DozerDollarManager>.Instance.PopupStyle);
        }
        
        if (s_ignore_player_redirects)
        {
            return;
        }
    }

    void on_puzzle_system_unlocked_listener()
    {
        // Runs when PuzzleManager raises its unlock event, which happens only on the level change
        // that crosses the unlock threshold.
        m_popup_manager.request_popup(false, PopupManager.PopupLocations.Center, PUZZLES_UNLOCKED_POPUP, "Generic");
    }
}
