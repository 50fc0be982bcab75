using System;
using UnityEngine;

[Serializable]
public class NamedValueBool : NamedValueBase {


  [SerializeField()]
  private bool m_value;

  public NamedValueBool(string name, bool initial_value = false) {
    Name = name;
    // Assigned through Value. A false initial value equals the field default and raises nothing.
    Value = initial_value;
  }

  public bool Value {
    get {
      return m_value;
    }
    set {
      // Listeners fire only when the value actually flips.
      if (m_value != value) {
        m_value = value;

        if (on_changed_event != null) { on_changed_event(this); }
      }
    }
  }

  public override Type Type {
    get { return typeof(bool); }
  }

  public void set_time_tracked_value(bool new_value) {
    Value = new_value;
    // The change time is stamped even when the value did not change.
    m_last_change_time = Time.time;
  }

  // Allows you to pass a NamedValue object directly, instead of Value.
  public void on_changed_listener(NamedValueBool update_from) {
    Value = update_from.Value;
  }

  // Facilitates one less dot operator when reading from this value.
  public static implicit operator bool(NamedValueBool cast_from) {
    return cast_from.Value;
  }
}
