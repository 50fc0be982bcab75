/*
 * Fills a RotatingObject on this object or its children with a display object taken from the
 * parameters a dialog is given. A DisplayObject entry holding a valid ResourceID is used first,
 * and a DisplayObjectPrefab entry holding a GameObject is used otherwise. Every other dialog
 * callback is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Allows a specific display object to be populated via a dialog parameter.
 */
public class DialogParamDisplayObjectBinding : MonoBehaviour, IDialogCallbacks
{
  private RotatingObject m_rotating_object = null;

  /// <summary>
  /// Finds the RotatingObject on first use and caches it. If none is found, the search runs again
  /// on each access.
  /// </summary>
  private RotatingObject RotatingObject
  {
    get
    {
      if (m_rotating_object == null)
      {
        m_rotating_object = GetComponentInChildren<RotatingObject>();
      }

      return m_rotating_object;
    }
  }

  void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
  {
    object param_value = null;
    // If the DisplayObject key is present, the prefab key is never read, even when the value is
    // not a ResourceID or is invalid.
    if (param_list.TryGetValue(DialogParamType.DisplayObject, out param_value))
    {
      ResourceID param_as_resource_id = param_value as ResourceID;
      if (param_as_resource_id != null && param_as_resource_id.IsValid)
      {
        RotatingObject.create_display_object(param_as_resource_id);
      }
    }
    else if (param_list.TryGetValue(DialogParamType.DisplayObjectPrefab, out param_value))
    {
      GameObject param_as_prefab = param_value as GameObject;
      if (param_as_prefab != null)
      {
        RotatingObject.create_display_object(param_as_prefab);
      }
    }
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
}
