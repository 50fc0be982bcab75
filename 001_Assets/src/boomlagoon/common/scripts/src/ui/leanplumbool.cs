/*
 * Base class that turns a named variable into a single bool and hands it to trigger_binding for
 * subclasses to apply. Update looks the variable up by m_leanplum_value each frame until it is
 * found, and stores it in whichever of the bool, int or float fields matches its type.
 * calc_parameter_state then reads the bool directly or compares the number with m_reference_value,
 * and applies m_invert. Awake runs the lookup at once, and OnEnable re-applies the current state.
 */
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Simple placeholder class for binding a behaviors "enabled" state to a leanplum bool.
/// Must extend if you want functionality.
/// </summary>
public class LeanplumBoolBinding : MonoBehaviour
{
    private enum ReferenceCheckType
    {
        EqualToReference,
        LessThanReference,
        GreaterThanReference
    }

    [SerializeField]
    private string m_leanplum_value;
    [SerializeField]
    private bool m_invert = false;
    [SerializeField]
    private ReferenceCheckType m_reference_check_type = ReferenceCheckType.EqualToReference;
    [SerializeField]
    protected float m_reference_value = 0.0f;

    /// <summary>
    /// At most one of these three is set, by the lookup in Update; all three null means the
    /// variable has not been found yet.
    /// </summary>
    private ABVariableBool m_trigger_value_bool;
    private ABVariableInt m_trigger_value_int;
    private ABVariableFloat m_trigger_value_float;

    /// <summary>
    /// Do not modify
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (string.IsNullOrEmpty(m_leanplum_value))
        {
            UnityEngine.Debug.LogError("Invalid m_leanplum_value!", this);
        }
    }

    public virtual void Awake()
    {
        // fire off an initial event
        Update();
    }

    private void OnDisable()
    {
    }

    private void OnEnable()
    {
        // Re-applies the state each time the component is enabled.
        set_value(calc_parameter_state());
    }

    private void on_value_changed_listener_bool(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    private void on_value_changed_listener_int(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    private void on_value_changed_listener_float(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    private void set_value(bool bool_value)
    {
        set_value(gameObject, bool_value);
    }

    private void set_value(GameObject game_object, bool bool_value)
    {
        // No binding is triggered until a variable is found, so subclasses never see the fallback
        // false from calc_parameter_state.
        if (m_trigger_value_bool == null &&
            m_trigger_value_int == null &&
            m_trigger_value_float == null)
        {
            return;
        }

        trigger_binding(game_object, bool_value);
    }

    /// <summary>
    /// Reached only once a variable has been found. Through set_value(bool), game_object is this
    /// component's own GameObject.
    /// </summary>
    protected virtual void trigger_binding(GameObject game_object, bool bool_value)
    {
        // Do nothing here to be overridden
    }

    public bool calc_parameter_state()
    {
        bool enabled_state = false;

        // A bool variable is used as is; only int and float variables go through the reference
        // comparison.
        if (m_trigger_value_bool != null)
        {
            enabled_state = m_trigger_value_bool.Value;
        }
        else
        {
            bool triggered = false;
            float reference_value = 0.0f;
            if (m_trigger_value_float != null)
            {
                reference_value = m_trigger_value_float.Value;
                triggered = true;
            }
            else if (m_trigger_value_int != null)
            {
                reference_value = m_trigger_value_int.Value;
                triggered = true;
            }
            
            if (triggered) 
            {
                switch (m_reference_check_type)
                {
                    case ReferenceCheckType.EqualToReference:
                        {
                            // This is exact float equality, so an int variable of 3 matches a
                            // reference of 3.0 but a float of 2.9999 does not.
                            enabled_state = (reference_value == m_reference_value);
                            break;
                        }
                    case ReferenceCheckType.LessThanReference:
                        {
                            enabled_state = (reference_value < m_reference_value);
                            break;
                        }
                    // Example: int variable 5, reference 3 and GreaterThanReference give true, or
                    // false with m_invert set.
                    case ReferenceCheckType.GreaterThanReference:
                        {
                            enabled_state = (reference_value > m_reference_value);
                            break;
                        }
                }
            }
            else
            {
                // With no variable found the result is false, and m_invert is not applied.
                return (false);
            }
        }

        if (m_invert)
        {
            enabled_state = !enabled_state;
        }

        return (enabled_state);
    }

    private void Update()
    {
        //if if we got something from the lookup already do not redo this
        if (m_trigger_value_bool != null ||
            m_trigger_value_int != null ||
            m_trigger_value_float != null)
        {
            return;
        }

        // otherwise try and get it

        if (m_trigger_value_bool == null &&
            m_trigger_value_int == null &&
            m_trigger_value_float == null)
        {
            // A variable of any other ABVariableBase type sets none of the fields, so the lookup
            // is retried on the next frame.
            ABVariableBase value = ABVariableBase.find(m_leanplum_value);
            if (value != null)
            {
                if (value is ABVariableBool)
                {
                    m_trigger_value_bool = value as ABVariableBool;
                }
                else if (value is ABVariableInt)
                {
                    m_trigger_value_int = value as ABVariableInt;
                }
                else if (value is ABVariableFloat)
                {
                    m_trigger_value_float = value as ABVariableFloat;
                }

                //make sure we update the current value of our behavior since value is now valid
                set_value(calc_parameter_state());
            }
        }
    }
}
