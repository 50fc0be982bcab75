/*
 * Defines a dictionary-valued A/B variable through the Leanplum Var API and attaches
 * var_value_changed_listener, which only calls the base handler, to its ValueChanged event. Any
 * exception from defining or subscribing is swallowed, so this constructor does not throw.
 */
using System.Collections.Generic;
using LeanplumSDK;

public class ABVariableDictionary : ABVariable<Dictionary<string, object>> {
    public ABVariableDictionary (string name, Dictionary<string, object> default_value) : base (name, default_value) {
        try {
            m_internal_variable = Var.Define (name, default_value);
            ((Var) m_internal_variable).ValueChanged += var_value_changed_listener;
        }
        catch (System.Exception) {
        }
    }

    protected override void var_value_changed_listener () {
        base.var_value_changed_listener ();
    }

    // No file override form exists for dictionaries: just stop listening, as the other ABVariables do.
    protected override void on_override_file_loaded_listener () {
        ABVariableFileOverrides.on_override_file_loaded_event -= on_override_file_loaded_listener;
    }
}
