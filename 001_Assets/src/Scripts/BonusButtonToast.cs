/*
 * Stores a wait duration, plays the show tweens, and only starts waiting once they finish.
 */
using UnityEngine;

public class BonusButtonToast : ToastBase
{
	public void show(float wait_duration = -1f)
	{
		m_remaining_wait = wait_duration;
		play_tweens();
	}

	public void hide()
	{
		dismiss();
	}

	protected override void on_show_tweens_finished()
	{
		StartCoroutine(waiting_coroutine());
	}
}
