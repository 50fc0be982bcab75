using UnityEngine;

public class FeaturePrerequisiteUnlock : FeaturePrerequisite {
    //==================================================
    // CONSTANTS
    //==================================================
    //==================================================
    // ENUMS
    //==================================================
    //==================================================
    // INTERFACE
    //==================================================
    // This object's hidden state is determined by whether the prerequisite it is associated with is unlocked.
    [SerializeField]
    private FeatureLock m_feature_lock;

    //==================================================
    // EVENTS
    //==================================================
    //==================================================
    // PUBLIC AND PROTECTED VARIABLES
    //==================================================
    //==================================================
    // PRIVATE AND PROTECTED VARIABLES
    //==================================================
    //==================================================
    // PROPERTIES
    //==================================================
    public override bool    IsMet {
        get { 
            // This is met exactly when the referenced FeatureLock is unlocked. m_feature_lock must
            // be assigned, or reading it throws.
            return !m_feature_lock.IsLocked;
        }
    }
    
    //--------------------------------------------------
    // CONSTRUCTORS
    //--------------------------------------------------
    // unity lifecycle
    private void Awake() {
        // init is deferred until the session has finished initialising.
        CoinDozerSessionManager.on_post_init_event += on_post_init_listener;
    } 

    // Do compile-time error checks to make sure the designer didn't make any obvious mistakes.
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks() 
    {
        if(m_feature_lock == null) {
        }        
    }

    // They can only unlock the item once the session is initialized
    private void    on_post_init_listener() {
        init();

        // Unsubscribe after the first call so init runs only once.
        CoinDozerSessionManager.on_post_init_event -= on_post_init_listener;
    }

    // Do additional hookup of events and whatnot needed for this prerequisite
    protected override void init() {
        // If the lock is already open, no change listener is needed.
        if (IsMet) return;

        // plug in handler to lock/unlock prereq as necessary
        m_feature_lock.on_feature_lock_change_event += on_feature_lock_change_listener;
    }

    // We know they are trying to unlock the object this component is attached to.
    // Only unlock the object if all the prerequisites have been met.
    private void    on_feature_lock_change_listener(bool is_locked) {
        // The is_locked argument is ignored. Any lock change, in either direction, re-checks all
        // prerequisites on this object.
        unlock_feature_if_all_prerequisites_met( gameObject );
    } 
} // end of FeaturePrerequisiteUnlock class
