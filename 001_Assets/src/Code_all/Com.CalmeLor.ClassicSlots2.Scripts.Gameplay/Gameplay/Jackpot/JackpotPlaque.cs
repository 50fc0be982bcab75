/*
 * Plays one jackpot plaque clip at a time on the child Animation, locking screen changes and
 * disabling popups until the callback registered as on_jackpot_plaque_animation_done undoes both
 * and clears m_is_playing.
 */
using System;
using UnityEngine;

public class JackpotPlaque : MonoBehaviourSingleton<JackpotPlaque>
{
	[SerializeField]
	private AnimationClip[] m_clips;

	private Animation m_animation;

	private bool m_is_playing;

	public static event Action on_play_event;

	private void Awake()
	{
		MonoBehaviourSingleton<JackpotPlaque>.Instance = this;
		m_animation = GetComponentInChildren<Animation>();
		DefaultCallbackRegistry.Instance.register_callback("on_jackpot_plaque_animation_done", on_jackpot_plaque_animation_done);
	}

	public void show(int index)
	{
		// Calls made while a plaque is playing, or with an index that MathHelper.within rejects
		// against 0 and m_clips.Length, have no effect.
		if (!m_is_playing && MathHelper.within(index, 0, m_clips.Length))
		{
			m_is_playing = true;
			m_animation.clip = m_clips[index];
			m_animation.Play();
			Menus.ScreenLocked = true;
			MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotLetter);
			MonoBehaviourSingleton<PopupManager>.Instance.disable_popups();
			if (JackpotPlaque.on_play_event != null)
			{
				JackpotPlaque.on_play_event();
			}
		}
	}

	public void on_jackpot_plaque_animation_done(int index, GameObject button)
	{
		MonoBehaviourSingleton<PopupManager>.Instance.enable_popups();
		Menus.ScreenLocked = false;
		m_is_playing = false;
	}
}
