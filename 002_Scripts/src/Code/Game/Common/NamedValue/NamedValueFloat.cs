using System;
using UnityEngine;

[Serializable]
public class NamedValueFloat : NamedValueBase {
  [SerializeField()]
  private float m_value;

  public NamedValueFloat(string name, float initial_value = 0) {
    Name = name;
    // An initial 0 equals the field default and raises nothing.
    Value = initial_value;
  }

  public float Value {
    get {
      return m_value;
    }
    set {
      // Exact comparison: any different float, however close, fires the event.
      if (m_value != value) {
        m_value = value;
        if (on_changed_event != null) { on_changed_event(this); }
      }
    }
  }

  public override Type Type {
    get { return typeof(float); }
  }

  public void set_time_tracked_value(float new_value) {
    Value = new_value;
    // The change time is stamped even when the value did not change.
    m_last_change_time = Time.time;
  }

  // Allows you to pass a NamedValue object directly, instead of Value.
  public void on_changed_listener(NamedValueFloat update_from) {
    Value = update_from.Value;
  }

  // Facilitates one less dot operator when reading from this value.
  public static implicit operator float(NamedValueFloat cast_from) {
    return cast_from.Value;
  }
}
