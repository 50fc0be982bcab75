/*
 * Met while the player's current level lies inside a min/max window, with both bounds exposed as
 * properties. It relies on a shared Progression set via set_handlers and runs init after session
 * post-init. If the check is unmet, it waits for level changes; at the first change that puts the
 * level in range, it drops the listener and requests the unlock.
 */
using UnityEngine;

public class FeaturePrerequisiteXpLevel : FeaturePrerequisite {
	//==================================================
	// CONSTANTS
	//==================================================
	//==================================================
	// ENUMS
	//==================================================
	//==================================================
	// INTERFACE
	//==================================================
	public int XpMinLevel {
		get { return m_xp_min_level; }
		// Changing a bound affects only later reads of IsMet; no re-check runs and listener state
		// is untouched.
		set { m_xp_min_level    = value; }
	}
	
	public int XpMaxLevel {
		get { return m_xp_max_level; }
		set { m_xp_max_level    = value; }
	}
	
	[SerializeField]
	private int   m_xp_min_level        = 0;
	/// <summary>
	/// With these defaults the window runs from 0 up to int.MaxValue.
	/// </summary>
	[SerializeField]
	private int   m_xp_max_level        = int.MaxValue;

	//==================================================
	// EVENTS
	//==================================================
	//==================================================
	// PUBLIC AND PROTECTED VARIABLES
	//==================================================
	//==================================================
	// PRIVATE AND PROTECTED VARIABLES
	//==================================================
	private static Progression s_progression = null;

	//==================================================
	// PROPERTIES
	//==================================================
	public override bool    IsMet {
		get { 
			// s_progression must already be set through set_handlers, or this dereference fails.
			return MathHelper.within(s_progression.CurrentLevel, m_xp_min_level, m_xp_max_level);
		}
	}
	
	//--------------------------------------------------
	// CONSTRUCTORS
	//--------------------------------------------------
	private void Awake() {
		CoinDozerSessionManager.on_post_init_event += on_post_init_listener;
	}

	/// <summary>
	/// Static, so one call covers every instance.
	/// </summary>
	public static void set_handlers(Progression progression) {
		s_progression = progression;
	}

	private void    on_post_init_listener() {
		init();
		
		CoinDozerSessionManager.on_post_init_event -= on_post_init_listener;
	}
	
	protected override void init() {
		if (IsMet) return;
		Progression.on_level_change_event += on_level_change_listener;
	}
	
	private void on_level_change_listener(int new_level, int old_level) {
		// Only an in-range level ends the wait. Once the listener is removed, a later move out of
		// range triggers nothing from this component.
		if (!IsMet) return;
		Progression.on_level_change_event -= on_level_change_listener;
		unlock_feature_if_all_prerequisites_met( gameObject );
	}
}
