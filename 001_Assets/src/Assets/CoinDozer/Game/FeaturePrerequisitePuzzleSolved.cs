/*
 * Met only when every board in the configured list reports complete; the first incomplete board
 * found is kept so its display name can be shown. Awake caches the PuzzleBoard on this object and
 * waits for the board set's post-load event. Init then checks IsMet and, if it is unmet,
 * subscribes to each listed board's completion event. Each completion asks the base class to
 * unlock the feature on this object.
 */
using UnityEngine;

[RequireComponent(typeof(PuzzleBoard))]
public class FeaturePrerequisitePuzzleSolved : FeaturePrerequisite {
    [SerializeField]
    private PuzzleBoardSet  m_puzzle_board_set;
    [SerializeField]
    private PuzzleBoard[]   m_puzzle_boards;

    private PuzzleBoard     m_locked_board;             // the board this component is attached to.
    private PuzzleBoard     m_board_failing_prerequisite;   // The board that has failed the prerequisite.



    //==================================================
    // PROPERTIES
    //==================================================

    public override bool IsMet {
        get {
            // The scan reruns on every read, so the answer reflects current board completion
            // rather than a stored result.
            determine_board_that_fails_prerequisite();
            return m_board_failing_prerequisite == null;
        }
    }

    /// <summary>
    /// Empty when no PuzzleBoard was found on this object in Awake.
    /// </summary>
    public string   LockedPuzzleBoardName {
        get { return m_locked_board != null ? m_locked_board.DisplayName : string.Empty; }
    }

    public string   BoardFailingPrerequisiteName {
        get { 
            // Runs the same scan as IsMet, so an empty string means every listed board is
            // complete.
            determine_board_that_fails_prerequisite();
            return m_board_failing_prerequisite != null ? m_board_failing_prerequisite.DisplayName : string.Empty; 
        }
    }

    private void Awake() {
        m_locked_board = GetComponent<PuzzleBoard>();
        // m_puzzle_board_set must be assigned in the inspector, because Awake dereferences it
        // without a check.
        m_puzzle_board_set.on_post_puzzle_board_set_load_event += on_post_puzzle_board_set_load_listener;
    }

    // Do compile-time error checks to make sure the designer didn't make any obvious mistakes.
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks() 
    {
        if(m_puzzle_board_set == null) {
            Debug.LogError("m_puzzle_board_set is null!", this);
        }

        if(!Utility.validity_check_array(m_puzzle_boards)) {
            Debug.LogError("m_puzzle_boards is invalid.", this);
        }
    }

    private void on_post_puzzle_board_set_load_listener() {
        init();
    }

    protected override void init() {
        for (int i=0;i<m_puzzle_boards.Length;++i) {
        }

        // When already met, no completion listeners are attached.
        if (IsMet) {
            return;
        }
    
        // One subscription per listed board. Any single board completing triggers the unlock
        // attempt, even while other boards are still incomplete.
        for (int i=0;i<m_puzzle_boards.Length;++i) {
            m_puzzle_boards[i].on_puzzle_board_completed_event += on_puzzle_board_completed_event_listener;
        }
    }
    
    private void    determine_board_that_fails_prerequisite() {
        // Boards are checked in array order: with A complete and B and C incomplete, B is
        // reported. An empty array leaves the field null, so the prerequisite counts as met.
        for(int i = 0; i < m_puzzle_boards.Length; ++i) {
			if(!m_puzzle_boards[i].IsComplete) {
                    m_board_failing_prerequisite = m_puzzle_boards[i];
                    return;
			}
        }
        m_board_failing_prerequisite = null;
    }

    /// <summary>
    /// Only the fact that a board completed is acted on; the reward and id arguments play no part.
    /// </summary>
    private void    on_puzzle_board_completed_event_listener(string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id) {
        unlock_feature_if_all_prerequisites_met( gameObject );
    }
} // end of FeaturePrerequisitePuzzleSolved class
