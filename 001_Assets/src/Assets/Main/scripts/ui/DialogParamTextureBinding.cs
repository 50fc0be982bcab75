using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/**
 * A component that can be attached to any UI object to display some of the 
 * parameters sent to a dialog that contain textures.
 */
public class DialogParamTextureBinding : MonoBehaviour, IDialogCallbacks
{
  [SerializeField]
  private DialogParamType m_parameter;  // The dialog parameter to bind to this object. (i.e. display)

  private Renderer m_cached_renderer = null;
  private UITexture m_cached_ui_texture = null;
  /// <summary>
  /// Runtime instance assigned to the renderer, so setting mainTexture affects only this object's
  /// material.
  /// </summary>
  private Material m_material = null;                                // Unity 5 issues with unlit shaders.

  void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
  {
    object param_value = null;
    // Non-Texture values are ignored. When both components exist, the UITexture wins and the
    // renderer's material is left alone.
    if (param_list.TryGetValue(m_parameter, out param_value) && param_value is Texture)
    {
      // Only one is valid at a time.
      if (m_cached_ui_texture != null)
      {
        m_cached_ui_texture.mainTexture = param_value as Texture;
      }
      else
      {
        m_material.mainTexture = param_value as Texture;
      }
    }
  }

  void IDialogCallbacks.on_disable()
  {
    // Materials made with new Material stay alive until destroyed; on_enable builds a fresh one if
    // the object is enabled again.
    if (m_material != null)
    {
      Destroy(m_material);
      m_material = null;
    }
  }

  void IDialogCallbacks.on_create()
  {
  }
  void IDialogCallbacks.on_enable()
  {
    // Skips creation while the material from Awake still exists, so the first enable does not make
    // a second one.
    if (m_cached_renderer != null && m_material == null)
    {
      m_material = new Material(Shader.Find("Unlit/Transparent"));
      m_cached_renderer.material = m_material;
    }
  }
  void IDialogCallbacks.on_destroy()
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

  [Conditional("UNITY_EDITOR")]
  private void validity_checks()
  {
    if (m_cached_ui_texture == null && m_material == null)
    {
      Debug.LogError("Failed to create m_material!", this);
    }
  }

  private void Awake()
  {
    m_cached_renderer = GetComponent<Renderer>();
    m_cached_ui_texture = GetComponent<UITexture>();
    if (m_cached_renderer != null)
    {
      // Shader.Find returns null when the named shader is not in the build.
      m_material = new Material(Shader.Find("Unlit/Transparent"));
      m_cached_renderer.material = m_material;
    }
  }
}
