/*
 * Drives one ghost hunt window: its open, close, shudder and spawn clips, whether its ghost is
 * hidden or shown, and the point value it displays. Awake publishes the displayed value and score
 * color as named values keyed by the window identifier. Reveal methods set IsRevealed at once and
 * IsGhostShown after a delay, reset returns all state for a new round, and a revealed window with
 * no ghost falls back to its idle clip after each other clip.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GhostHuntWindow : MonoBehaviour
{
	[Serializable]
	private class WindowAnimationData
	{
		public GhostHuntWindowAnimationType AnimationType;

		public AnimationClip Clip;

		public Sound.SerializableSoundData[] SoundData;

		public float SpeedMultiplier = 1f;
	}

	[SerializeField]
	private string m_window_identifier = string.Empty;

	[SerializeField]
	private Animation m_window_animation;

	[SerializeField]
	private WindowAnimationData[] m_window_animation_data;

	[SerializeField]
	private float m_shuffle_event_min_time_between_shakes = 0.2f;

	[SerializeField]
	private float m_shuffle_event_max_time_between_shakes = 0.75f;

	[SerializeField]
	private float m_miss_reveal_event_max_delay = 0.5f;

	[SerializeField]
	private UITweener m_show_score_tween;

	[SerializeField]
	private UITweener m_hide_score_tween;

	private NamedValueInt m_visual_ghost_value;

	private NamedValue<ComparableColor> m_score_color_value;

	private ComparableColor NORMAL_POINT_VALUE_COLOR = new ComparableColor(Utility.COLOR_WHITE);

	private ComparableColor DOUBLE_POINT_VALUE_COLOR = new ComparableColor(Utility.COLOR_YELLOW);

	/// <summary>
	/// Fallback idle clip name, replaced in Awake by the WindowGhostIdle entry's clip when one is
	/// configured.
	/// </summary>
	private string m_idle_clip_name = "GhostIdle";

	public int GhostValue { get; private set; }

	public bool IsRevealed { get; private set; }

	public bool HasGhost { get; private set; }

	public bool IsGhostShown { get; private set; }

	private void Awake()
	{
		m_visual_ghost_value = NamedValueRegistry.Root.set_int(string.Format("MiniGameGhostHunt.Window_{0}.GhostValue", m_window_identifier), 0);
		m_score_color_value = NamedValueRegistry.Root.set_named_value<ComparableColor>(string.Format("MiniGameGhostHunt.Window_{0}.ScoreColorValue", m_window_identifier));
		WindowAnimationData windowAnimationData = m_window_animation_data.FirstOrDefault((WindowAnimationData x) => x.AnimationType == GhostHuntWindowAnimationType.WindowGhostIdle);
		if (windowAnimationData != null)
		{
			m_idle_clip_name = windowAnimationData.Clip.name;
		}
	}

	public void set_ghost_value(int ghost_value, bool double_active)
	{
		// GhostValue carries the doubled score while the displayed value stays at the base until
		// activate_double; for 50 with double on, GhostValue is 100 and the window shows 50.
		GhostValue = ((!double_active) ? ghost_value : (ghost_value * 2));
		m_visual_ghost_value.Value = ghost_value;
	}

	public void open_and_show_ghost_from_miss()
	{
		IsRevealed = true;
		// Each missed window opens after its own random delay up to the configured maximum, so
		// several misses do not open in step.
		float delay = UnityEngine.Random.Range(0f, m_miss_reveal_event_max_delay);
		GameHelper.wait_to_call(this, delegate
		{
			play_animation(GhostHuntWindowAnimationType.WindowOpenMiss);
			IsGhostShown = true;
		}, delay, false);
	}

	public float open_and_show_ghost_from_click()
	{
		IsRevealed = true;
		// Clearing HasGhost before playing makes play_animation queue the idle clip once the
		// reveal ends.
		HasGhost = false;
		float clip_length = play_animation(GhostHuntWindowAnimationType.WindowOpenReveal);
		GameHelper.wait_to_call(this, delegate
		{
			IsGhostShown = true;
		}, clip_length, false);
		return clip_length;
	}

	public void reset()
	{
		IsRevealed = false;
		IsGhostShown = false;
		HasGhost = true;
		m_visual_ghost_value.Value = 0;
		m_score_color_value.Value = NORMAL_POINT_VALUE_COLOR;
	}

	/// <summary>
	/// Does nothing if the window already has a ghost, so only emptied windows replay the spawn
	/// clip.
	/// </summary>
	public void spawn_ghost()
	{
		if (!HasGhost)
		{
			HasGhost = true;
			play_animation(GhostHuntWindowAnimationType.WindowSpawnGhost);
		}
	}

	public void start_shuffle(float shuffle_time)
	{
		StartCoroutine(shuffle_animations(shuffle_time));
	}

	/// <summary>
	/// After the close clip, shudders are spaced by random gaps until the summed gaps and shudder
	/// lengths reach shuffle_time, so the last one can end past it. Shudders use override false, so
	/// one is skipped, adding 0, while a non-idle clip is still playing.
	/// </summary>
	private IEnumerator shuffle_animations(float shuffle_time)
	{
		float clip_length = play_animation(GhostHuntWindowAnimationType.WindowClose);
		yield return new WaitForSeconds(clip_length);
		float time = 0f;
		while (time < shuffle_time)
		{
			float delay = UnityEngine.Random.Range(m_shuffle_event_min_time_between_shakes, m_shuffle_event_max_time_between_shakes);
			time += delay;
			yield return new WaitForSeconds(delay);
			time += play_animation(GhostHuntWindowAnimationType.WindowShudder, false, false);
		}
	}

	public float play_animation(GhostHuntWindowAnimationType type, bool play_sounds = true, bool override_animation = true)
	{
		// With override off, a clip already playing wins unless it is the idle clip.
		if (!override_animation && m_window_animation.isPlaying && !m_window_animation.IsPlaying(m_idle_clip_name))
		{
			return 0f;
		}
		WindowAnimationData windowAnimationData = m_window_animation_data.FirstOrDefault((WindowAnimationData x) => x.AnimationType == type);
		if (windowAnimationData == null)
		{
			return 0f;
		}
		if (windowAnimationData.SpeedMultiplier == 0f)
		{
			return 0f;
		}
		AnimationClip clip = m_window_animation.GetClip(windowAnimationData.Clip.name);
		if (clip == null)
		{
			return 0f;
		}
		float speed = Mathf.Abs(windowAnimationData.SpeedMultiplier);
		m_window_animation[windowAnimationData.Clip.name].speed = speed;
		m_window_animation.Play(windowAnimationData.Clip.name);
		if (play_sounds)
		{
			Sound.SerializableSoundData[] soundData = windowAnimationData.SoundData;
			for (int i = 0; i < soundData.Length; i++)
			{
				Sound.SerializableSoundData serializableSoundData = soundData[i];
				if (serializableSoundData.IsValid)
				{
					MonoBehaviourSingleton<Sound>.Instance.play_sfx(serializableSoundData, false);
				}
			}
		}
		float clipLength = clip.length / speed;
		// A revealed, emptied window returns to its idle clip after this clip; the idle type is
		// excluded so it does not queue itself again.
		if (IsRevealed && !HasGhost && type != GhostHuntWindowAnimationType.WindowGhostIdle)
		{
			GameHelper.wait_to_call(this, delegate
			{
				play_animation(GhostHuntWindowAnimationType.WindowGhostIdle, true, false);
			}, clipLength, true);
		}
		return clipLength;
	}

	public void activate_double()
	{
		// Doubles the displayed value in place, so after set_ghost_value it matches the doubled
		// GhostValue; reset sets it back to 0 and the color to normal.
		m_visual_ghost_value.Value *= 2;
		m_score_color_value.Value = DOUBLE_POINT_VALUE_COLOR;
	}

	public void show_score_receiver()
	{
		if (m_show_score_tween != null)
		{
			m_show_score_tween.PlayForward();
		}
	}

	public void hide_score_receiver()
	{
		if (m_hide_score_tween != null)
		{
			m_hide_score_tween.PlayForward();
		}
	}
}
