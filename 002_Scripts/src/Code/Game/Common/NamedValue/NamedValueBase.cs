/*
 * Base for named, serializable values that notify listeners through on_changed_event, and through
 * on_disconnect_event when disconnect is called.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class NamedValueBase {
  public delegate void NamedValueAction(NamedValueBase named_value);
  
  public NamedValueAction on_changed_event;
  public NamedValueAction on_disconnect_event;

  protected float m_last_change_time = 0;

  [SerializeField()]
  private string m_name = string.Empty;

  public string Name {
    get { return m_name; }
    protected set {
      m_name = value;
    }
  }

  /// <summary>
  /// Measured from m_last_change_time, which set_time_tracked_value updates in the subclasses.
  /// </summary>
  public float SecondsSinceLastChange {
    get { return Time.time - m_last_change_time; }
  }

  public virtual Type Type {
    get { return null; }
  }

  public void disconnect() {
    if (on_disconnect_event != null) { on_disconnect_event(this); }
  }
}
