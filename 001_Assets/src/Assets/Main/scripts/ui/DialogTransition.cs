/*
 * Animates a dialog's show, hide, cover and uncover phases by scaling its transform between a tiny
 * size and its original size, then reports each finished phase to every callback on the
 * DialogBase. Each phase callback calls start_scale_animation, which records the mode. The
 * coroutine, the instant path or stop_scale_animation then ends in call_base_dialog_on_finished,
 * which picks the matching finished callback from that mode and resets the mode to Invalid. An
 * optional darkened background is created beside the dialog on enable, shown or hidden with the
 * phases, and destroyed on disable.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/**
 * A transition component that can be attached to any object that has a DialogBase component.
 * 
 * If attached, this will pass the corresponding DialogBase's *_finished methods once the specified
 * transition is complete. If it's not attached, the DialogBase will call the *_finished methods
 * when it needs them to happen.
 */
public class DialogTransition : MonoBehaviour, IDialogCallbacks
{
  /// <summary>
  /// The darkened background is placed this far from the dialog along local z.
  /// </summary>
  private const float DARKENED_BACKGROUND_Z_SEPARATION = 10f;
  /// <summary>
  /// The collapsed size, 0.01 on every axis rather than zero.
  /// </summary>
  private const float MIN_SCALE = 0.01f;

  private enum TransitionMode
  {
    Invalid,
    Showing,
    Hiding,
    Covering,
    Uncovering
  }

  private enum TransitionType
  {
    Scale,  // Scales the overall dialog.
    None
  };

  [SerializeField]
  private TransitionType m_transition_type = TransitionType.Scale;  // The effect that the transition will have on the dialog.

  [SerializeField]
  private float m_transtion_duration = 0.3f;

  [SerializeField]
  private bool m_animate_covering = true;    // Animate covering and uncovering?

  [SerializeField]
  private GameObject m_darkened_background_prefab = null;

  private GameObject m_darkened_background_object = null;

  private DialogBase m_dialog_base = null;
  /// <summary>
  /// Starts true and changes only when an animation ends or is stopped. While it is true, hiding
  /// and covering finish at once without animating.
  /// </summary>
  private bool m_is_hidden = true;
  private bool m_is_animating = false;
  /// <summary>
  /// Records whether the running animation shrinks the dialog, so m_is_hidden can be set when it
  /// ends.
  /// </summary>
  private bool m_is_hide_transition = false;
  private TransitionMode m_transition_mode = TransitionMode.Invalid;
  /// <summary>
  /// Captured in Awake and used as the full-size target of every animation.
  /// </summary>
  private Vector3 m_original_scale = MathHelper.VECTOR3_ONE;
  private Vector3 m_start_scale = MathHelper.VECTOR3_ONE;
  private Vector3 m_end_scale = MathHelper.VECTOR3_ONE;

  private Transform m_cached_transform = null;

  void IDialogCallbacks.on_create()
  {
  }

  void IDialogCallbacks.on_enable()
  {
    Transform this_transform = gameObject.transform;

    // Without a parent, no background is created.
    if (m_darkened_background_prefab != null && this_transform.parent != null)
    {
      m_darkened_background_object = Instantiate(m_darkened_background_prefab);
      m_darkened_background_object.transform.parent = this_transform;
      // After the two parent assignments, the background is a sibling of the dialog under the same
      // parent. Scale and position are set after that, so they apply in the parent's space. The
      // position needs m_cached_transform, which is set in Awake.
      m_darkened_background_object.transform.parent = this_transform.parent;
      m_darkened_background_object.transform.localScale = m_darkened_background_prefab.transform.localScale;
      m_darkened_background_object.transform.localPosition = new Vector3(m_cached_transform.localPosition.x, m_cached_transform.localPosition.y, m_cached_transform.localPosition.z + DARKENED_BACKGROUND_Z_SEPARATION);
    }
  }

  void IDialogCallbacks.on_destroy()
  {
  }

  void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list)
  {
  }

  void IDialogCallbacks.on_disable()
  {
    // Kill the darkened background if it is active.
    Destroy(m_darkened_background_object);
    // Cleared so the next enable creates a new background.
    m_darkened_background_object = null;
  }

  void IDialogCallbacks.on_showing()
  {
    start_scale_animation(TransitionMode.Showing);

    // Enable the darkened background child before animating.
    set_darkened_background_active(true);
  }

  void IDialogCallbacks.on_shown()
  {
    stop_scale_animation();
  }

  void IDialogCallbacks.on_covering()
  {
    if (!m_animate_covering)
    {
      return;
    }

    set_darkened_background_active(false);

    // Any running animation is first finished, which fires its own callback. The mode is then set
    // to Covering so the immediate finish reports on_covered.
    if (m_is_hidden)
    {
      stop_scale_animation();
      m_transition_mode = TransitionMode.Covering;
      call_base_dialog_on_finished();
    }
    else
    {
      start_scale_animation(TransitionMode.Covering);
    }
  }

  void IDialogCallbacks.on_covered()
  {
    if (m_animate_covering)
    {
      stop_scale_animation();
    }
  }

  void IDialogCallbacks.on_uncovering()
  {
    // Enable the darkened background child before animating.
    set_darkened_background_active(true);
    if (m_animate_covering)
    {
      start_scale_animation(TransitionMode.Uncovering);
    }
  }

  void IDialogCallbacks.on_uncovered()
  {
    if (m_animate_covering)
    {
      stop_scale_animation();
    }
  }

  void IDialogCallbacks.on_hiding()
  {
    // Ensure the dark background is disabled before animatin.
    set_darkened_background_active(false);

    if (m_is_hidden)
    {
      // The mode must be set first, or call_base_dialog_on_finished would see Invalid and report
      // nothing.
      m_transition_mode = TransitionMode.Hiding;
      call_base_dialog_on_finished();
    }
    else
    {
      start_scale_animation(TransitionMode.Hiding);
    }
  }

  void IDialogCallbacks.on_hidden()
  {
    stop_scale_animation();
  }

  private void Awake()
  {
    // The Has* flags are set only when a DialogBase exists. m_animate_covering is read here only,
    // so changing it later does not change HasCovering.
    m_dialog_base = GetComponent<DialogBase>();
    if (m_dialog_base != null)
    {
      m_dialog_base.HasShowing = true;
      m_dialog_base.HasHiding = true;

      if (m_animate_covering)
      {
        m_dialog_base.HasCovering = true;
      }
    }

    m_cached_transform = transform;
    m_original_scale = m_cached_transform.localScale;
  }

  /// <summary>
  /// Editor builds only, and calls are removed elsewhere.
  /// </summary>
  [Conditional("UNITY_EDITOR")]
  private void validity_checks()
  {
    if (m_cached_transform == null)
    {
      Debug.LogError(gameObject.name + ": m_cached_transform is null!", this);
    }
  }

  private void set_darkened_background_active(bool is_active)
  {
    // If the transition has its own darkened background, enable or disable it.
    if (m_darkened_background_object != null)
    {
      m_darkened_background_object.SetActive(is_active);
    }
  }

  /// <summary>
  /// Example with a duration of 0.3 s, growing from 0.01 to 1: at 0.15 s the normalized time is
  /// 0.5, SmoothStep gives 0.5 and the scale is about 0.505. The loop ends once the normalized time
  /// reaches 1, so the last frame sets exactly the end scale.
  /// </summary>
  private IEnumerator animate_dialog_coroutine()
  {
    Vector3 delta_scale = m_end_scale - m_start_scale;

    float start_time = Time.time;
    float normalized_duration = 0.0f;

    while (normalized_duration < 1.0f)
    {
      // If the cached transform becomes null, the animation ends early but still updates the
      // hidden state and reports the phase as finished.
      if (m_cached_transform == null)
      {
        m_is_animating = false;
        m_is_hidden = m_is_hide_transition;
        call_base_dialog_on_finished();
        yield break;
      }

      // Driven by Time.time, so the length is the same at any frame rate but follows the game's
      // time scale.
      normalized_duration = Mathf.Clamp01((Time.time - start_time) / m_transtion_duration);
      float smoothed_lerp = Mathf.SmoothStep(0.0f, 1.0f, normalized_duration);
      m_cached_transform.localScale = m_start_scale + delta_scale * smoothed_lerp;
      yield return new WaitForEndOfFrame();
    }

    m_is_animating = false;
    m_is_hidden = m_is_hide_transition;
    call_base_dialog_on_finished();
  }

  private void start_scale_animation(TransitionMode transition_mode)
  {
    // Stopping first snaps the old animation to its end and fires its finished callback before the
    // new mode overwrites it.
    if (m_is_animating)
    {
      stop_scale_animation();
    }
    m_transition_mode = transition_mode;

    bool reverse_animation = false;
    // Hiding and covering shrink the dialog, and showing and uncovering grow it.
    if (m_transition_mode == TransitionMode.Hiding || m_transition_mode == TransitionMode.Covering)
    {
      reverse_animation = true;
    }

    switch (m_transition_type)
    {
      case TransitionType.Scale:
        // For example, an original scale of (2,2,1) grows from (0.01,0.01,0.01) to (2,2,1). The
        // swap makes the shrinking phases run the other way.
        m_start_scale = MathHelper.VECTOR3_ONE * MIN_SCALE;
        m_end_scale = m_original_scale;

        if (reverse_animation)
        {
          Utility.swap(ref m_start_scale, ref m_end_scale);
        }

        // For an instant transition, don't animate.
        if (m_transtion_duration <= 0.0f)
        {
          m_cached_transform.localScale = m_end_scale;
          call_base_dialog_on_finished();
        }
        else
        {
          m_is_animating = true;
          m_is_hide_transition = reverse_animation;

          // When starting the enlargement/scaling of the dialog, reveal the dialog.
          gameObject.SetActive(true);

          StartCoroutine(animate_dialog_coroutine());
        }
        break;
      // With no transition type, nothing moves and the phase finishes at once.
      case TransitionType.None:
        call_base_dialog_on_finished();
        break;
    }
  }

  /// <summary>
  /// Does nothing when no animation is running. Otherwise it stops every coroutine on this
  /// component, snaps to the end scale, sets the hidden state and reports the phase as finished.
  /// </summary>
  private void stop_scale_animation()
  {
    if (m_is_animating)
    {
      m_is_animating = false;
      m_is_hidden = m_is_hide_transition;
      StopAllCoroutines();
      if (m_cached_transform != null)
      {
        m_cached_transform.localScale = m_end_scale;
      }
      call_base_dialog_on_finished();
    }
  }

  private void call_base_dialog_on_finished()
  {
    // Check the transition mode to see which of the *_finished was meant to be called.
    switch (m_transition_mode)
    {
      case TransitionMode.Invalid:
        // Don't do anything.
        break;
      case TransitionMode.Showing:
        call_on_shown();
        break;
      case TransitionMode.Hiding:
        call_on_hidden();
        break;
      case TransitionMode.Covering:
        call_on_covered();
        break;
      case TransitionMode.Uncovering:
        call_on_uncovered();
        break;
    }

    // The reset means a second finish call for the same phase reports nothing.
    m_transition_mode = TransitionMode.Invalid;
  }

  /// <summary>
  /// Each call_on_* method calls the matching callback on every entry of the DialogBase's
  /// ListOfCallbacks, and does nothing without a DialogBase.
  /// </summary>
  private void call_on_hidden()
  {
    if (m_dialog_base == null)
    {
      return;
    }

    foreach (IDialogCallbacks cb in m_dialog_base.ListOfCallbacks)
    {
      cb.on_hidden();
    }
  }

  private void call_on_shown()
  {
    if (m_dialog_base == null)
    {
      return;
    }

    foreach (IDialogCallbacks cb in m_dialog_base.ListOfCallbacks)
    {
      cb.on_shown();
    }
  }

  private void call_on_covered()
  {
    if (m_dialog_base == null)
    {
      return;
    }

    foreach (IDialogCallbacks cb in m_dialog_base.ListOfCallbacks)
    {
      cb.on_covered();
    }
  }

  private void call_on_uncovered()
  {
    if (m_dialog_base == null)
    {
      return;
    }

    foreach (IDialogCallbacks cb in m_dialog_base.ListOfCallbacks)
    {
      cb.on_uncovered();
    }
  }
}
