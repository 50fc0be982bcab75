/*
 * Runs NGUI toast popups that tween in, wait a set time, then tween out and deactivate. A subclass
 * sets m_remaining_wait and calls play_tweens, which activates the object and hooks
 * on_show_tweens_finished to the tweener that play_tweens returns. ToastMessage starts
 * waiting_coroutine from that hook; the coroutine counts the wait down in quarter-second ticks,
 * holds while pause requests are outstanding, and finally calls dismiss. dismiss plays the outro
 * tweens, or m_tweens when there are none, and swaps the finish handler to
 * on_dismiss_tweens_finished, which resets state and hides the object.
 */
using UnityEngine;
using System.Collections;

public abstract class ToastBase : MonoBehaviour
{
  #region protected static variables
  /// <summary>
  /// Countdown step in seconds. A wait of 1.0 takes four ticks, and 0.3 takes two (0.3, then 0.05,
  /// then -0.2), so waits round up to the next multiple of this step.
  /// </summary>
  protected const float WAIT_INTERVAL = 0.25f;
  #endregion

  #region protected unity inspector variables
  [SerializeField] protected UITweener[] m_tweens = null;
  [SerializeField] protected UITweener[] m_outro_tweens = null;
  /// <summary>
  /// Fallback display time, used by ToastMessage.show when it gets no positive duration.
  /// </summary>
  [SerializeField] protected float m_wait_duration = 0.0f;
  #endregion

  #region protected vars
  protected Transform m_transform = null;

  /// <summary>
  /// Seconds left before the automatic dismiss. It must be set before the countdown starts and can
  /// go slightly negative on the last tick.
  /// </summary>
  protected float m_remaining_wait = 0.0f;
  /// <summary>
  /// Count of outstanding pause() calls. The countdown holds while this is above zero, so nested
  /// pause/unpause pairs work.
  /// </summary>
  protected int m_pause_requests = 0;
  #endregion

  #region public methods

  /// Increment the pause request counter.
  public void pause()
  {
    m_pause_requests = Mathf.Max(0, ++m_pause_requests);
  }

  /// Decrement the pause request counter.
  public void unpause()
  {
    // Clamping stops extra unpause calls from driving the count negative, which would otherwise
    // swallow a later pause().
    m_pause_requests = Mathf.Max(0, --m_pause_requests);
  }

  /// Hide the toast and prepare for reuse.
  public virtual void dismiss()
  {
    // Clears every outstanding pause so the next show starts unpaused.
    m_pause_requests = 0;

    refresh_tweens();

    UITweener undo_tweener = null;

    // With no outro tweens, the same m_tweens that animated the show also drive the exit.
    if (m_outro_tweens != null && m_outro_tweens.Length > 0)
    {
      undo_tweener = TweenHelper.play_tweens(m_outro_tweens, true, false);
    }
    else
    {
      undo_tweener = TweenHelper.play_tweens(m_tweens, false, false);
    }

    // The show handler is removed first because, without outro tweens, the show and dismiss can
    // finish on the same tweener. Leaving it attached would restart the wait coroutine at the end
    // of the dismiss.
    if (undo_tweener != null)
    {
      EventDelegate.Remove(undo_tweener.onFinished, on_show_tweens_finished);
      EventDelegate.Add(undo_tweener.onFinished, on_dismiss_tweens_finished);
    }
  }

  // for dismissing toast by tapping
  public virtual void on_click()
  {
    dismiss();
  }
  #endregion

  #region protected methods

  protected virtual void on_show_tweens_finished()
  {
  }

  protected virtual void on_dismiss_tweens_finished()
  {
    // When outro tweens exist, the show tweens were never run back, so both sets are reset and the
    // outro set disabled before the next show.
    if (m_outro_tweens != null && m_outro_tweens.Length > 0)
    {
      TweenHelper.reset_tweens(m_tweens);
      TweenHelper.reset_tweens(m_outro_tweens);
      TweenHelper.set_tweens_enabled(m_outro_tweens, false);
    }

    // Deactivating the GameObject also stops any coroutine still running on this behaviour.
    NGUITools.SetActive(gameObject, false);
  }

  /// <summary>
  /// Hook called after each WAIT_INTERVAL tick.
  /// </summary>
  protected virtual void on_wait()
  {
  }

  /// Adjust tween starting values based on the current state before starting.
  protected virtual void refresh_tweens()
  {
  }

  /// Activate the toast and animations and wait for animations to finish.
  protected void play_tweens()
  {
    NGUITools.SetActive(gameObject, true);

    refresh_tweens();

    UITweener tweener = TweenHelper.play_tweens(m_tweens, true, false);

    // Mirrors dismiss. It drops any leftover dismiss handler so that a toast shown again does not
    // hide itself when its intro ends.
    if (tweener != null)
    {
      EventDelegate.Remove(tweener.onFinished, on_dismiss_tweens_finished);
      EventDelegate.Add(tweener.onFinished, on_show_tweens_finished);
    }
  }
  #endregion

  #region private methods
  protected IEnumerator waiting_coroutine()
  {
    // Pauses requested before counting starts hold the countdown here, checked once per frame.
    while (m_pause_requests > 0)
    {
      yield return new WaitForEndOfFrame();
    }

    while (m_remaining_wait > 0.0f)
    {
      yield return new WaitForSeconds(WAIT_INTERVAL);

      // Checked after each sleep, so time spent paused is not subtracted. A tick already in
      // progress when the pause began still counts.
      while (m_pause_requests > 0)
      {
        yield return new WaitForEndOfFrame();
      }

      m_remaining_wait -= WAIT_INTERVAL;
      on_wait();
    }

    dismiss();
  }

  protected virtual void Awake()
  {
    m_transform = transform;
    // Caches the transform and starts hidden until play_tweens activates it.
    NGUITools.SetActive(gameObject, false);
  }
  #endregion
}
