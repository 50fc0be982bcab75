/*
 * Shows a toast with a text and an optional sprite, then relies on the base countdown to dismiss
 * it after the intro finishes.
 */
using UnityEngine;

public class ToastMessage : ToastBase
{
  [SerializeField] private UISprite m_icon = null;
  [SerializeField] private UILabel m_message = null;

  public void show(string message, string sprite_name = null, float wait_duration = -1)
  {
    // A zero or negative wait_duration, including the default -1, uses the inspector's
    // m_wait_duration.
    m_remaining_wait = wait_duration > 0f ? wait_duration : m_wait_duration;
    m_message.text = message;

    if (m_icon != null && !string.IsNullOrEmpty(sprite_name))
    {
      m_icon.spriteName = sprite_name;
    }

    play_tweens();
  }

  protected override void on_show_tweens_finished()
  {
    StartCoroutine(waiting_coroutine());
  }
}
