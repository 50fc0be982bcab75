/*
 * Plays the chest's configured clips by type, forward or reversed, with their sounds, and returns
 * how long each will run. The direction of the last play is remembered so show_background and
 * hide_background run the background tween the matching way. Other code can subscribe to a
 * value-refresh event that on_anim_needs_updated_values raises.
 */
using System;
using System.Linq;
using UnityEngine;

public class GhostHuntChest : MonoBehaviour
{
	[Serializable]
	private class ChestAnimationData
	{
		public GhostHuntChestAnimationType AnimationType;

		public AnimationClip Clip;

		public Sound.SerializableSoundData[] SoundData;

		public float SpeedMultiplier = 1f;
	}

	[SerializeField]
	private UITweener m_background_tween;

	[SerializeField]
	private ChestAnimationData[] m_chest_animation_data;

	[SerializeField]
	private Animation m_chest_animation;

	private bool m_animation_reversing;

	public event System.Action on_anim_needs_updated_values_event;

	/// <summary>
	/// Returns 0 without playing when the type has no entry, its speed multiplier is zero, or the
	/// clip is not on the Animation. Reversing sets a negative speed and starts at the clip's end.
	/// The sign of the multiplier is ignored, so a 2 second clip at multiplier 0.5 or -0.5 returns
	/// 4.
	/// </summary>
	public float play_animation(GhostHuntChestAnimationType type, bool reverse = false, bool play_sounds = true)
	{
		ChestAnimationData chestAnimationData = m_chest_animation_data.FirstOrDefault((ChestAnimationData x) => x.AnimationType == type);
		if (chestAnimationData == null)
		{
			return 0f;
		}
		if (chestAnimationData.SpeedMultiplier == 0f)
		{
			return 0f;
		}
		AnimationClip clip = m_chest_animation.GetClip(chestAnimationData.Clip.name);
		if (clip == null)
		{
			return 0f;
		}
		float speed = Mathf.Abs(chestAnimationData.SpeedMultiplier);
		m_chest_animation[chestAnimationData.Clip.name].speed = (reverse ? -speed : speed);
		m_chest_animation[chestAnimationData.Clip.name].time = ((!reverse) ? 0f : m_chest_animation[chestAnimationData.Clip.name].length);
		m_animation_reversing = reverse;
		m_chest_animation.Play(chestAnimationData.Clip.name);
		if (play_sounds)
		{
			Sound.SerializableSoundData[] soundData = chestAnimationData.SoundData;
			for (int i = 0; i < soundData.Length; i++)
			{
				Sound.SerializableSoundData serializableSoundData = soundData[i];
				if (serializableSoundData.IsValid)
				{
					MonoBehaviourSingleton<Sound>.Instance.play_sfx(serializableSoundData, false);
				}
			}
		}
		return clip.length / speed;
	}

	public void reset_chest_position()
	{
		// Samples the Spawn clip at time 0 to put the chest back in its starting pose.
		ChestAnimationData chestAnimationData = m_chest_animation_data.FirstOrDefault((ChestAnimationData x) => x.AnimationType == GhostHuntChestAnimationType.Spawn);
		if (chestAnimationData != null)
		{
			m_chest_animation[chestAnimationData.Clip.name].clip.SampleAnimation(base.gameObject, 0f);
		}
	}

	public void on_anim_needs_updated_values()
	{
		if (this.on_anim_needs_updated_values_event != null)
		{
			this.on_anim_needs_updated_values_event();
		}
	}

	public void show_background()
	{
		if (m_background_tween != null)
		{
			if (!m_animation_reversing)
			{
				m_background_tween.PlayForward();
			}
			else
			{
				m_background_tween.PlayReverse();
			}
		}
	}

	public void hide_background()
	{
		if (m_background_tween != null)
		{
			// When the last animation was reversed, hiding plays the tween forward instead.
			if (!m_animation_reversing)
			{
				m_background_tween.PlayReverse();
			}
			else
			{
				m_background_tween.PlayForward();
			}
		}
	}
}
