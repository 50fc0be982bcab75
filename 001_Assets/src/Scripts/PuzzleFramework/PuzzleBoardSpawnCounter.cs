/*
 * Counts spawn attempts for one puzzle board and reports when the count passes a threshold, which
 * grows with the pieces already collected, so that a board item can be handed out. The count is
 * read from PlayerPrefs in Awake under a key built by the sibling PuzzleBoard. It is written back
 * whenever SessionManager raises its pause event. init must supply the shared BonusSystem before
 * any counting, because the threshold reads its drop-frequency level.
 */
using UnityEngine;

[RequireComponent(typeof(PuzzleBoard))]
public class PuzzleBoardSpawnCounter : MonoBehaviour
{
	private const string SPAWN_COUNTER_SAVE_KEY_SUFFIX = "_spawn_counter";

	[SerializeField] private int m_spawn_rate_modifier;
	
	private int m_spawn_counter = 0;

	private PuzzleBoard m_puzzle_board = null;

	private bool m_loaded = false;

	/// <summary>
	/// Shared by every counter. It is null until init runs, and increment_puzzle_counter reads it
	/// without a check.
	/// </summary>
	private static BonusSystem s_bonus_system = null;

	//*************************************************
	//*************************************************
	public bool Loaded
	{
		get { return m_loaded; }
	}

	//*************************************************
	//*************************************************
	public static void init(BonusSystem bonus_system)
	{
		s_bonus_system = bonus_system;
	}

	//*************************************************
	//*************************************************
	void Awake()
	{
		m_puzzle_board = GetComponent<PuzzleBoard>();
		SessionManager.OnApplicationPauseEvent += save_listener;
		load();
	}

	//*************************************************
	//*************************************************
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if(m_spawn_rate_modifier < 0) Debug.LogError(gameObject.name + ": m_spawn_rate_modifier is less than 0", this);
	}

	//*************************************************
	//*************************************************
	public string build_spawn_counter_save_key()
	{
		return m_puzzle_board.build_save_key(SPAWN_COUNTER_SAVE_KEY_SUFFIX);
	}

	//*************************************************
	// Used to load saved data
	//*************************************************
	public void load()
	{
		// A second call does nothing, so the Awake call and any later call read PlayerPrefs only
		// once.
		if(m_loaded) return;
		m_spawn_counter = PlayerPrefs.GetInt(build_spawn_counter_save_key(), 0);
		m_loaded = true;
	}
	
	//*************************************************
	// Used to save data
	//*************************************************
	public void save()
	{
		// Nothing is written until a load has happened, so a default zero cannot overwrite the
		// stored count.
		if(!m_loaded) return;
		PlayerPrefs.SetInt(build_spawn_counter_save_key(), m_spawn_counter);
	}
	
	//*************************************************
	//*************************************************
	private void save_listener(bool start_new_session_on_next_resume)
	{
		save();
	}

	//*************************************************
	//*************************************************
	public void patch_legacy_spawn_counter()
	{
		// Copies the count stored under the shared key "puzzle_spawn_counter" into this board's
		// own key only when the board has no value yet, so an existing per-board count is never
		// replaced.
		if(PlayerPrefs.HasKey("puzzle_spawn_counter") && !PlayerPrefs.HasKey(m_puzzle_board.build_save_key(SPAWN_COUNTER_SAVE_KEY_SUFFIX)))
		{
			m_spawn_counter = PlayerPrefs.GetInt("puzzle_spawn_counter");
			PlayerPrefs.SetInt(m_puzzle_board.build_save_key(SPAWN_COUNTER_SAVE_KEY_SUFFIX), m_spawn_counter);
		}
	}
	
	//*************************************************
	//*************************************************	
	public bool increment_puzzle_counter()
	{
		// While pieces of this board are on the field, the counter does not advance at all.
		if(m_puzzle_board.ArePiecesOnField) return false;
		m_spawn_counter++;
		int num_pieces_collected = m_puzzle_board.NumPiecesCollected;
		int puzzle_delay_foundation = 2 + (2 * num_pieces_collected);
		// Example: with 3 pieces collected the foundation is 2 + 6 = 8. Bonus level 1 and modifier
		// 0 give a threshold of 9, so the tenth increment returns true and the count restarts at
		// 0.
		int threshold = puzzle_delay_foundation + s_bonus_system.SpecialDropFrequencyModifier.Level + m_spawn_rate_modifier;
		if(m_spawn_counter > threshold)
		{
			m_spawn_counter = 0;
			return true;
		}
		return false;
	}
	
	//*************************************************
	//*************************************************	
	public ItemCollectable try_to_spawn_item_via_counter()
	{
		// Locked or completed boards neither count nor spawn. try_to_get_item is reached only on
		// the increment that passed the threshold.
		if(m_puzzle_board.IsLocked || m_puzzle_board.IsComplete) return null;
		if(!increment_puzzle_counter()) return null;
		return m_puzzle_board.try_to_get_item();
	}
}
