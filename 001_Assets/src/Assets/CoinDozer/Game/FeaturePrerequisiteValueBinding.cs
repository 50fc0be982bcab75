using UnityEngine;

/// <summary>
/// This is met when a named registry value passes the configured test. A bool is taken as it is, an
/// int or float is compared with m_reference_value, and the result can be inverted.
/// </summary>
public class FeaturePrerequisiteValueBinding : FeaturePrerequisite {
    //==================================================
    // CONSTANTS
    //==================================================
    // What comparison do we want to use for our value?
    private enum ReferenceCheckType
    {
        EqualToReference,       // Is the value equal to the reference?
        LessThanReference,      // Is the value less than the reference?
        GreaterThanReference    // Is the value greater than the reference?
    }   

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
    //==================================================
    // PRIVATE AND PROTECTED VARIABLES
    //==================================================
    [SerializeField]
    protected float m_reference_value = 0.0f;

    // THe named value this component references to formulate the value state.
    [SerializeField]
    private string m_named_value = null;

    // Invert the calculated value state.
    [SerializeField]
    private bool m_invert;

    // What what comparison do we want to use on our value?
    [SerializeField]
    private ReferenceCheckType m_reference_check_type;

    // We can only have one or the other (including none) of these dudes...
    private NamedValueBool m_trigger_value_bool;
    /// <summary>
    /// After determine_value_type finds a value, at most one of these three is non-null.
    /// </summary>
    private NamedValueInt  m_trigger_value_int;
    private NamedValueFloat m_trigger_value_float;


    //==================================================
    // PROPERTIES
    //==================================================
    public override bool    IsMet {
        get { 
            // The value is resolved on every read, so a name that appears in the registry later is
            // picked up. A missing name keeps the previous cache.
            determine_value_type();
            return calc_parameter_state();
        }
    }
    

    //--------------------------------------------------
    // CONSTRUCTORS
    //--------------------------------------------------
    //==================================================
    // METHODS
    //==================================================
    public bool calc_parameter_state()
    {
        bool is_value_true = false;

        // this is simple: just take the bool value.
        if(null != m_trigger_value_bool) {
            is_value_true = m_trigger_value_bool.Value;

        // These two are a little more trickier than the bool - they are similar but the calls differ 
        // so we compare floats instead. 
        } else {
            // This stays false when no int or float is bound, so an unbound value yields false
            // before inversion.
            bool is_value_valid = false;
            float value_to_compare = 0.0f;

            if(null != m_trigger_value_float) 
            {
                value_to_compare = m_trigger_value_float.Value;
                is_value_valid = true;
            } else if(null != m_trigger_value_int) 
            {
                // Ints widen to float so one comparison path serves both. Above 2^24 precision is
                // lost, so 16777217 compares as 16777216.
                value_to_compare = m_trigger_value_int.Value;
                is_value_valid = true;
            }

            // Here we do the comparison - WAIT WAIT WAIT! DON'T LEAVE!!
            // It isn't that bad, just read the cases, it's actually pretty simple.
            // the takeaway is that you can swap out the reference value and the comparison type.
            if(is_value_valid) {
                switch(m_reference_check_type) {
                case ReferenceCheckType.EqualToReference: 
                    // This is exact float equality, so values that differ only by rounding do not
                    // match the reference.
                    is_value_true = (value_to_compare == m_reference_value); 
                    break;

                case ReferenceCheckType.LessThanReference: 
                    is_value_true = (value_to_compare < m_reference_value); 
                    break;

                case ReferenceCheckType.GreaterThanReference: 
                    is_value_true = (value_to_compare > m_reference_value); 
                    break;

                // Any other enum value leaves the result false before inversion.
                default:
                    break;
                }
            }
        }

        // Do the last thing we need and invert the state.
        if(m_invert) is_value_true = !is_value_true;

        // Inversion applies after every branch, including the unbound one. An unbound name with
        // m_invert set reports met.
        return is_value_true;
    }

    //--------------------------------------------------
    // GET / SET
    //--------------------------------------------------
    //--------------------------------------------------
    // EVENT HANDLERS
    //--------------------------------------------------
    //--------------------------------------------------
    // HELPERS
    //--------------------------------------------------
    // Examine the NamedValueRegistry - store the cached bool reference.
    // This happens in IsMet(), but we only need to look up the value once,
    // which is why we cache it.
    private void determine_value_type()
    {
		// With no name, or no registry entry, whatever was cached before is kept. That may be null
		// for all three.
		if (string.IsNullOrEmpty(m_named_value)) {
			return;
		}

		NamedValueBase named_value = NamedValueRegistry.Root.get_named_value(m_named_value);
		if (null == named_value) {
			return;
		}

        // Types are tried in the order bool, int, float. The first match clears the other two, so
        // only one is ever set.
        NamedValueBool bool_value = named_value as NamedValueBool;
        if (null != bool_value) {
            m_trigger_value_bool = bool_value;
            m_trigger_value_int = null;
            m_trigger_value_float = null;
            return;
        }

        NamedValueInt int_value = named_value as NamedValueInt;
        if (null != int_value) {
            m_trigger_value_bool = null;
            m_trigger_value_int = int_value;
            m_trigger_value_float = null;
            return;
        }

        // Any other NamedValueBase subtype leaves the cache unchanged.
        NamedValueFloat float_value = named_value as NamedValueFloat;
        if (null != float_value) {
            m_trigger_value_bool = null;
            m_trigger_value_int = null;
            m_trigger_value_float = float_value;
            return;
        }
    }

} // End of FeaturePrerequisiteValueBinding Class
