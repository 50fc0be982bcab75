/*
 * Writes one dialog parameter, chosen in the inspector, into a UILabel, a TextMesh or both on the
 * same object, wrapped in an optional prefix and postfix. Awake caches both components.
 * on_parameters turns a string or int value into text and calls set_text, which writes to
 * whichever components exist. A missing key or a value of any other type leaves the shown text as
 * it was.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/**
 * A component that can be attached to any UI object to display some of the 
 * parameters sent to a dialog.
 */
public class DialogParamTextBinding : MonoBehaviour, IDialogCallbacks
{
  [SerializeField]
  private DialogParamType m_parameter;  // The dialog parameter to bind to this object. (i.e. display)

  [SerializeField]
  private string m_prefix;    // An optional preceding text.
  
  [SerializeField]
  private string m_postfix;   // An optional following text.

  /// <summary>
  /// Last accepted value as text. It stays null until a string or int arrives.
  /// </summary>
  private string m_parameter_value;

  private UILabel m_cached_ui_label = null;
  private TextMesh m_cached_text_mesh = null;

  void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
  {
    object param_value = null;
    if (param_list.TryGetValue(m_parameter, out param_value))
    {
      // A null value fails both type tests and is ignored, like any unsupported type.
      if (param_value is string)
      {
        m_parameter_value = param_value as string;
      }
      else if (param_value is int)
      {
        // Only a boxed int is converted, so 42 becomes "42". A long or float value falls through
        // to the return.
        int int_value = (int)param_value;
        m_parameter_value = int_value.ToString();
      }
      else
      {
        return;
      }
    }
    else
    {
      return;
    }

    set_text();
  }

  void IDialogCallbacks.on_create()
  {
  }
  void IDialogCallbacks.on_destroy()
  {
  }
  void IDialogCallbacks.on_enable()
  {
  }
  void IDialogCallbacks.on_disable()
  {
  }
  void IDialogCallbacks.on_showing()
  {
  }
  void IDialogCallbacks.on_shown()
  {
  }
  void IDialogCallbacks.on_covering()
  {
  }
  void IDialogCallbacks.on_covered()
  {
  }
  void IDialogCallbacks.on_uncovering()
  {
  }
  void IDialogCallbacks.on_uncovered()
  {
  }
  void IDialogCallbacks.on_hiding()
  {
  }
  void IDialogCallbacks.on_hidden()
  {
  }

  /// <summary>
  /// Compiled only in editor builds, and calls to it vanish elsewhere. It logs when no parameter
  /// has been chosen.
  /// </summary>
  [Conditional("UNITY_EDITOR")]
  private void validity_checks()
  {
    if (m_parameter == DialogParamType.None)
    {
      Debug.LogError("Invalid m_parameter!", this);
    }
  }

  private void Awake()
  {
    m_cached_ui_label = GetComponent<UILabel>();
    m_cached_text_mesh = GetComponent<TextMesh>();
  }

  private void set_text()
  {
    // A null or empty prefix or postfix adds nothing. For example, prefix "x", value "5" and no
    // postfix give "x5".
    string to_draw_text = string.Empty;
    if (!string.IsNullOrEmpty(m_prefix))
    {
      to_draw_text += m_prefix;
    }

    to_draw_text += m_parameter_value;

    if (!string.IsNullOrEmpty(m_postfix))
    {
      to_draw_text += m_postfix;
    }

    // If both components exist they get the same text. If neither exists, nothing is shown.
    if (m_cached_ui_label != null)
    {
      m_cached_ui_label.text = to_draw_text;
    }
    if (m_cached_text_mesh != null)
    {
      m_cached_text_mesh.text = to_draw_text;
    }
  }
}
