/*
 * Met once the player's current level reaches the level stored under a named registry value. A
 * shared Progression must be supplied through set_handlers before IsMet is read, since IsMet
 * dereferences it. After session post-init, init checks once; if the level is still too low, it
 * listens for level changes. At the first change that satisfies the check, it unsubscribes and
 * requests the feature unlock.
 */
using UnityEngine;

public class FeaturePrerequisitePuzzleSystemUnlocked : FeaturePrerequisite {
//==================================================
// CONSTANTS
//==================================================
//==================================================
// ENUMS
//==================================================
//==================================================
// INTERFACE
//==================================================
//==================================================
// EVENTS
//==================================================
//==================================================
// PUBLIC AND PROTECTED VARIABLES
//==================================================
	private static Progression  s_progression = null;

    //==================================================
    // PRIVATE AND PROTECTED VARIABLES
    //==================================================
    //==================================================
    // PROPERTIES
    //==================================================
    public override bool    IsMet {
        get { 
					// Inclusive comparison: with an unlock level of 5, reaching level 5 is enough.
					return s_progression.CurrentLevel >= NamedValueRegistry.Root.get_int("PuzzleSystemUnlockLevel");
        }
    }
    
    //--------------------------------------------------
    // CONSTRUCTORS
    //--------------------------------------------------
    // unity lifecycle
    private void Awake() {
        CoinDozerSessionManager.on_post_init_event += on_post_init_listener;
    } 

	/// <summary>
	/// Static, so one call serves every instance of this component.
	/// </summary>
	public static void set_handlers(Progression progression) {
		s_progression = progression;
	}

    // They can only unlock the system once the session is initialized
    private void    on_post_init_listener() {
        init();

        CoinDozerSessionManager.on_post_init_event -= on_post_init_listener;
    }

    // Detect when the puzzle system has been unlocked
    protected override void init() {
        // If already met, init adds no listener and makes no unlock request.
        if (IsMet) return;
				Progression.on_level_change_event += on_level_change_listener;
    }

	private void on_level_change_listener(int new_level, int old_level) {
		// Level changes that leave the player below the threshold keep the listener attached.
		if (!IsMet) return;
	  // The listener is removed before the unlock request, so later level changes do not repeat
	  // it.
	  Progression.on_level_change_event -= on_level_change_listener;
		unlock_feature_if_all_prerequisites_met( gameObject );
	}
} // end of FeaturePrerequisitePuzzleSystemUnlocked class
