using System;
using System.Runtime.InteropServices;
using UnityEngine;

[Serializable]
public class NamedValue<T> : NamedValueBase where T : IComparable {
  [SerializeField()]
  private T m_value = default(T);

  /// <summary>
  /// [Optional] lets callers omit the value, which then becomes default(T). The assignment goes
  /// through Value before any listener can be attached.
  /// </summary>
  public NamedValue(string name, [Optional] T default_value) {
    Name = name;
    Value = default_value;
  }

  public T Value {
    get {
      return m_value;
    }
    set {
      // Listeners fire only on a real change. A null current value always counts as a change.
      if (m_value == null || !m_value.Equals(value)) {
        m_value = value;
        
        if (on_changed_event != null) { on_changed_event(this); }
      }
    }
  }

  public override Type Type {
    // Requires a non-null Value.
    get { return Value.GetType(); }
  }

  public void set_time_tracked_value(T new_value) {
    Value = new_value;
    // The change time is stamped even when the value was equal and no event fired.
    m_last_change_time = Time.time;
  }

  // Allows you to pass a NamedValue object directly, instead of Value.
  public void on_changed_listener(NamedValue<T> update_from) {
    Value = update_from.Value;
  }

  // Facilitates one less dot operator when reading from this value.
  public static implicit operator T(NamedValue<T> cast_from) {
    return cast_from.Value;
  }
}
