/*
 * Supplies the cost and the display text and icons for buying the unlock of a feature guarded by a
 * FeatureLock on the same object. The cost is read from a named A/B variable on every access; the
 * text and icons come from inspector fields. can_purchase_feature_unlock reports whether the lock
 * is still closed, and unlock_feature opens it only if so. The editor-only validity_checks method
 * logs an error for each missing icon or empty text field.
 */
using UnityEngine;

// This script should be attached to an object that uses its FeatureLock block to block a feature.
[RequireComponent(typeof(FeatureLock))]
public class FeatureUnlockWithDozerDollars : MonoBehaviour {

	[SerializeField]
	private string m_cost_leanplum_id;
    [SerializeField]
    private string m_unlock_message;
    [SerializeField]
    private Texture m_game_icon;
	[SerializeField]
	private Texture m_game_icon_round;
    [SerializeField]
    private string m_is_locked_header_text;
    [SerializeField]
    private string m_is_locked_main_text;

    //==================================================
    // PROPERTIES
    //==================================================
    public virtual int DozerDollarCost {
        // Looked up on every read, so a changed variable value is picked up without caching. The
        // property is virtual, so subclasses can supply a different cost.
        get { return ABVariables.get_int(m_cost_leanplum_id); }
    }

    public string UnlockMessage {
        get { return m_unlock_message; }
    }

    public Texture GameIcon {
        get { return m_game_icon; }
    }

	public Texture GameIconRound {
		get { return m_game_icon_round; }
	}

    public string IsLockedHeaderText {
        get { return m_is_locked_header_text; }
    }

    public string IsLockedMainText {
        get { return m_is_locked_main_text; }
    }

    private void Awake() {

    }

    // Do compile-time error checks to make sure the designer didn't make any obvious mistakes.
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks() 
    {
        if(m_game_icon == null) {
            Debug.LogError(Utility.get_qualified_function_name() + " : m_game_icon is not hooked up.", this);
        } 

        if (null == m_game_icon_round) {
            Debug.LogError(Utility.get_qualified_function_name() + " : m_game_icon_round is not hooked up.", this);
        }

        if (string.IsNullOrEmpty(m_unlock_message)) {
            Debug.LogError(Utility.get_qualified_function_name() + " : m_unlock_message is empty.", this);
        } 

        if (string.IsNullOrEmpty(m_is_locked_header_text)) {
            Debug.LogError(Utility.get_qualified_function_name() + " : m_is_locked_header_text is empty.", this);
        } 

        if (string.IsNullOrEmpty(m_is_locked_main_text)) {
            Debug.LogError(Utility.get_qualified_function_name() + " : m_is_locked_main_text is empty.", this);
        } 
    }


    //==================================================
    // INTERFACE
    //==================================================
    public void unlock_feature() {
        // RequireComponent normally guarantees the lock, but if it is missing the method just
        // returns.
        FeatureLock feature_lock = GetComponent<FeatureLock>();
        if ( null == feature_lock ) {
            return;
        }
        // An already-open lock is left alone, so IsLocked is only written on a real
        // locked-to-unlocked transition.
        if ( !feature_lock.IsLocked ) {
            return;
        }
        feature_lock.IsLocked = false;
    }

    public bool can_purchase_feature_unlock() {
        FeatureLock feature_lock = GetComponent<FeatureLock>();
        if ( null == feature_lock ) {
            return false;
        }
        // A purchase is offered only while the feature is locked; with no lock there is nothing to
        // buy.
        return feature_lock.IsLocked;
    }
} // end of FeatureUnlockWithDozerDollars class
