/*
 * Runs one puzzle board's repeating spawn timer, which asks the manager to spawn a board item each
 * time the interval elapses. The timer stays paused while the board is locked or complete, while
 * pieces are on the field, or while nothing is left to spawn. Each instance registers in a static
 * list in Awake, so the static pause and quit handlers set up by init can save all timers. Loading
 * waits for the first Update; the component then listens either for the board's unlock or for
 * piece and completion events, recomputing the pause state on each. The player can also pay dozer
 * dollars to spawn an item early and restart the interval.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(FeatureLock))]
[RequireComponent(typeof(PuzzleBoard))]
// Used to control the spawning of an individual puzzle board's timer
public class PuzzleBoardSpawnTimer : MonoBehaviour 
{
	// If set, then ABVariables.get_int() is used to check the override dozer dollar cost.
	[SerializeField]								private string m_dozer_dollar_cost_leanplum_id;
	[SerializeField] private float m_spawn_interval_seconds = 1800f;	// 30 minutes
	
	[SerializeField] private GameSaveKeys.Ids m_save_key_id;											// Save key id for the spawn timer.
	[SerializeField] private GameSaveKeys.Ids m_legacy_save_key_id;										// Legacy key id used to load a key if the primary key (m_save_key_id) is not found.	
	// Custom timer key; if not set, m_save_key_id is used.
	[SerializeField] private string m_save_key;
	
	private PuzzleBoard m_cached_puzzle_board = null;
	private FeatureLock m_cached_feature_lock = null;
	
	/// <summary>
	/// Created in Awake. Its persisted state uses m_save_key when that is non-empty, otherwise the
	/// key mapped from m_save_key_id.
	/// </summary>
	private Timer m_spawn_timer = null;
	public Timer SpawnTimer {get {return m_spawn_timer;}}
	
	/// <summary>
	/// Starts true so the timer cannot run before load has computed the real pause state.
	/// </summary>
	private bool m_paused = true;
	
	private bool m_loaded = false;
	
	/// <summary>
	/// Each instance adds itself here in Awake, and the static session handlers walk this list.
	/// </summary>
	private static List<PuzzleBoardSpawnTimer> s_spawn_timers = new List<PuzzleBoardSpawnTimer>(); 
	private static PuzzleManager s_puzzle_manager = null;

	//*************************************************
	//*************************************************
	public int TimerOverrideDozerDollarCost
	{
		// Returns whatever int ABVariables holds for the configured id.
		// pay_to_override_spawn_timer does not read it and takes the cost as an argument instead.
		get { return ABVariables.get_int(m_dozer_dollar_cost_leanplum_id); }
	}

	//*************************************************
	//*************************************************
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if(m_cached_puzzle_board == null) Debug.LogError(gameObject.name + ": m_cached_puzzle_board is null", this);
		if(m_cached_feature_lock == null) Debug.LogError(gameObject.name + ": m_cached_feature_lock is null", this);
		if(m_spawn_timer == null) Debug.LogError(gameObject.name + ": m_spawn_timer is null", this);
		if(m_save_key_id == GameSaveKeys.Ids.None && string.IsNullOrEmpty(m_save_key)) Debug.LogError(gameObject.name + " needs either m_save_key or m_save_key_id set!", this);
		if(m_spawn_interval_seconds <= 0) Debug.LogError(gameObject.name + ": m_spawn_interval is less than equal to 0", this);
	}

	//*************************************************
	//*************************************************
	void Awake()
	{
		s_spawn_timers.Add(this);
		m_cached_feature_lock = GetComponent<FeatureLock>();
		m_cached_puzzle_board = GetComponent<PuzzleBoard>();
		
		m_spawn_timer = new Timer(null, string.IsNullOrEmpty(m_save_key) ? GameSaveKeys.get_save_key(m_save_key_id) : m_save_key);
		// Each time the interval elapses the timer calls item_spawn_heartbeat_listener. The timer
		// only advances on the frames where Update finds it unpaused.
		m_spawn_timer.init_repeating_timer(m_spawn_interval_seconds, item_spawn_heartbeat_listener);
	}
	
	//*************************************************
	//*************************************************
	public static void init(PuzzleManager puzzle_manager)
	{
		s_puzzle_manager = puzzle_manager;
		// Both handlers save every registered timer, so progress is written on pause and on quit
		// without each instance subscribing itself.
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
	}

	//*************************************************
	//*************************************************
	private static void collectables_on_field_loaded_event_listener()
	{
		// Refreshes the pause state of every registered timer.
		int timer_count = s_spawn_timers.Count;
		for(int i = 0; i < timer_count; i++)
		{
			s_spawn_timers[i].update_paused_status();
		}
	}
	
	//*************************************************
	//*************************************************	
	private static void on_application_pause_listener(bool session_ending)
	{
		int timer_count = s_spawn_timers.Count;
		for(int i = 0; i < timer_count; i++)
		{
			s_spawn_timers[i].save();
		}
	}
	
	//*************************************************
	//*************************************************	
	private static void on_application_quit_listener()
	{
		int timer_count = s_spawn_timers.Count;
		for(int i = 0; i < timer_count; i++)
		{
			s_spawn_timers[i].save();
		}
	}
	
	//*************************************************
	//*************************************************
	public void save()
	{
		// Persistence is left to the Timer, which writes under the key chosen in Awake.
		m_spawn_timer.save();
	}

	//*************************************************
	//*************************************************
	private void load()
	{
		// If m_save_key_id is not found in the database, then load using the (m_legacy_save_key_id)
		string legacy_save_key_name = string.Empty;
		if(m_legacy_save_key_id != GameSaveKeys.Ids.None) legacy_save_key_name = GameSaveKeys.get_save_key(m_legacy_save_key_id);
		m_spawn_timer.load(legacy_save_key_name);
		// The pause state must be computed after loading and before any Update advances the timer.
		update_paused_status();
		
		// Exactly one listener path is taken. A locked board waits for its unlock, an open
		// incomplete board listens for piece and completion events, and a completed board
		// subscribes to nothing and stays paused.
		if(m_cached_puzzle_board.IsLocked)
		{
			m_cached_feature_lock.on_feature_lock_change_event += on_puzzle_lock_change_listener;  // listen to if the puzzle is unlocked
		}
		else if(!m_cached_puzzle_board.IsComplete)
		{
			subscribe_puzzle_event_listeners();
		}
	}

	//*************************************************
	//*************************************************
	void Update()
	{
		// Loading happens here rather than in Awake. update_paused_status, which load calls, reads
		// s_puzzle_manager, and only the static init assigns it.
		if(!m_loaded)
		{
			load();
			m_loaded = true;
		}
	
		if(!m_paused)
		{
			m_spawn_timer.update();
		}
	}

	//*************************************************
	//*************************************************
	private void item_spawn_heartbeat_listener()
	{
		// The interval elapsed, so the manager is asked to spawn the board's next item as a
		// timer-driven spawn. The as cast yields null if the item is not an ItemTypePuzzle.
		s_puzzle_manager.spawn_puzzle_item(m_cached_puzzle_board.try_to_get_item() as ItemTypePuzzle, PuzzleManager.PuzzleSpawnType.TimerDone);
	}
	
	//*************************************************
	//*************************************************
	private void update_paused_status()
	{
		// If puzzle is complete or locked, remain paused
		if(m_cached_puzzle_board.IsComplete || m_cached_puzzle_board.IsLocked)
		{
			m_paused = true;
		}
		// Pause if there are puzzle pieces on the field that haven't been collected, or if there aren't any pieces left to spawn
		else
		{
			// This reads the manager-wide ArePiecesOnField rather than the board's own flag.
			// Example: an unlocked, incomplete board pauses while an uncollected piece is on the
			// field. Once a later piece event finds the field empty and pieces still to spawn, the
			// pause clears and the timer resumes.
			m_paused = s_puzzle_manager.ArePiecesOnField || !m_cached_puzzle_board.HasPiecesToSpawn;
		}
	}

	//*************************************************
	//*************************************************	
	public void pay_to_override_spawn_timer(int dozer_dollar_cost)
	{
		// When the board has no item to give, nothing is reset or charged. Otherwise the interval
		// restarts, the item spawns as a paid spawn, and the cost is spent with the metrics label
		// "Spawn" followed by the item's MetricsId.
		ItemCollectable puzzle_item = m_cached_puzzle_board.try_to_get_item();
		if(puzzle_item != null)
		{
			m_spawn_timer.reset();
			s_puzzle_manager.spawn_puzzle_item(puzzle_item as ItemTypePuzzle, PuzzleManager.PuzzleSpawnType.TimerPaid);
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(dozer_dollar_cost, DozerDollarSpendType.SpawnPuzzlePiece, "Spawn" + puzzle_item.MetricsId);
		}
	}

	//*************************************************
	//*************************************************
	private void on_puzzle_lock_change_listener(bool is_locked)
	{
		// On unlock the board gets an immediate item and a fresh interval. The lock listener then
		// removes itself so this runs once, and the piece and completion listeners take over.
		if(!is_locked)
		{
			m_spawn_timer.reset();
			s_puzzle_manager.spawn_puzzle_item(m_cached_puzzle_board.try_to_get_item() as ItemTypePuzzle, PuzzleManager.PuzzleSpawnType.BoardUnlocked);
			m_cached_feature_lock.on_feature_lock_change_event -= on_puzzle_lock_change_listener;
			subscribe_puzzle_event_listeners();			
		}
	}

	//*************************************************
	//*************************************************
	private void subscribe_puzzle_event_listeners()
	{
		// Must stay in step with the removals in on_puzzle_board_completed_listener. The spawned
		// event is static on PuzzleManager, while the others belong to the manager instance.
		m_cached_puzzle_board.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
		s_puzzle_manager.on_puzzle_piece_created_event += on_puzzle_piece_created_listener;
		s_puzzle_manager.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
		s_puzzle_manager.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
		s_puzzle_manager.on_puzzle_piece_discarded_event += on_puzzle_piece_discarded_listener;
		PuzzleManager.on_puzzle_piece_spawned_event += on_puzzle_piece_spawned_listener;
	}

	//*************************************************
	//*************************************************
	private void on_puzzle_board_completed_listener(string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id)
	{
		// Completion ends this timer's work. The interval is reset, the timer stays paused, and
		// every listener added by subscribe_puzzle_event_listeners is removed.
		m_spawn_timer.reset();
		m_paused = true;
		m_cached_puzzle_board.on_puzzle_board_completed_event -= on_puzzle_board_completed_listener;
		s_puzzle_manager.on_puzzle_piece_created_event -= on_puzzle_piece_created_listener;
		s_puzzle_manager.on_puzzle_piece_collected_event -= on_puzzle_piece_collected_listener;
		s_puzzle_manager.on_puzzle_piece_guttered_event -= on_puzzle_piece_guttered_listener;
		s_puzzle_manager.on_puzzle_piece_discarded_event -= on_puzzle_piece_discarded_listener;
		
		PuzzleManager.on_puzzle_piece_spawned_event -= on_puzzle_piece_spawned_listener;
	}

	//*************************************************
	//*************************************************
	private void on_puzzle_piece_collected_listener(string board_id, string piece_id, int num_collected, bool is_ride_piece, string metrics_id)
	{
		// Each piece listener only recomputes the pause state and ignores its arguments, including
		// board_id.
		update_paused_status();
	}
	
	//*************************************************
	//*************************************************
	private void on_puzzle_piece_created_listener(string board_id, string piece_id, string metrics_id)
	{
		// Recomputes the pause state after a piece is created.
		update_paused_status();
	}

	//*************************************************
	//*************************************************	
	private void on_puzzle_piece_spawned_listener(string board_id, string piece_id, string metrics_id, PuzzleManager.PuzzleSpawnType spawn_type)
	{
		// Recomputes the pause state after a piece spawns, whatever its spawn type.
		update_paused_status();
	}

	//*************************************************
	//*************************************************	
	private void on_puzzle_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
	{
		// Recomputes the pause state after a piece is guttered.
		update_paused_status();
	}

	//*************************************************
	//*************************************************	
	private void on_puzzle_piece_discarded_listener(string board_id, string piece_id)
	{
		// Recomputes the pause state after a piece is discarded.
		update_paused_status();
	}
}
