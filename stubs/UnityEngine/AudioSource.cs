// Engine stand-in (not Unity): AudioSource and AudioListener; no sound is made. A source keeps its settings and "plays"
// its clip in unscaled game time (audio ignores Time.timeScale, as Unity's): isPlaying stays true for the clip's length
// divided by |pitch| (for ever with loop) until Stop/Pause. PlayOneShot counts as playing for that clip's length.
// playOnAwake (default true) starts the clip when the source is enabled (e.g. an instantiated prefab); disabling stops it.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioListener : Behaviour
	{
		private static float s_volume = 1f;

		public static float volume { get { return s_volume; } set { s_volume = value; } }
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private bool m_loop;
		private bool m_mute;
		private bool m_play_on_awake = true;
		private int m_priority = 128;
		private float m_pan_stereo;
		private float m_spatial_blend;
		private float m_min_distance = 1f;
		private float m_max_distance = 500f;
		private float m_doppler_level = 1f;
		private float m_spread;
		private bool m_bypass_effects;
		private bool m_ignore_listener_pause;
		private bool m_ignore_listener_volume;
		private AudioRolloffMode m_rolloff_mode = AudioRolloffMode.Logarithmic;

		// playback: while m_playing and not paused, position = m_position_base + (now - m_clock_base) * |pitch|
		private bool m_playing;
		private bool m_paused;
		private float m_position_base;
		private float m_clock_base;
		private float m_one_shot_end = float.NegativeInfinity;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public bool playOnAwake { get { return m_play_on_awake; } set { m_play_on_awake = value; } }
		public int priority { get { return m_priority; } set { m_priority = value; } }
		public float panStereo { get { return m_pan_stereo; } set { m_pan_stereo = value; } }
		public float spatialBlend { get { return m_spatial_blend; } set { m_spatial_blend = value; } }
		public float minDistance { get { return m_min_distance; } set { m_min_distance = value; } }
		public float maxDistance { get { return m_max_distance; } set { m_max_distance = value; } }
		public float dopplerLevel { get { return m_doppler_level; } set { m_doppler_level = value; } }
		public float spread { get { return m_spread; } set { m_spread = value; } }
		public bool bypassEffects { get { return m_bypass_effects; } set { m_bypass_effects = value; } }
		public bool ignoreListenerPause { get { return m_ignore_listener_pause; } set { m_ignore_listener_pause = value; } }
		public bool ignoreListenerVolume { get { return m_ignore_listener_volume; } set { m_ignore_listener_volume = value; } }
		public AudioRolloffMode rolloffMode { get { return m_rolloff_mode; } set { m_rolloff_mode = value; } }

		public float pitch
		{
			get
			{
				return m_pitch;
			}
			set
			{
				update();
				rebase();
				m_pitch = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				update();
				if (m_playing && !m_paused)
				{
					return true;
				}
				return !m_paused && now() < m_one_shot_end;
			}
		}

		public bool isVirtual { get { return false; } }

		// playback position in seconds
		public float time
		{
			get
			{
				update();
				return position();
			}
			set
			{
				update();
				m_position_base = Math.Max(0f, value);
				m_clock_base = now();
			}
		}

		public int timeSamples
		{
			get
			{
				return m_clip != null ? (int)(time * m_clip.frequency) : 0;
			}
			set
			{
				if (m_clip != null && m_clip.frequency > 0)
				{
					time = (float)value / m_clip.frequency;
				}
			}
		}

		public void Play()
		{
			start(0f);
		}

		// Unity's playOnAwake: a source with a clip starts when its object becomes active; deactivating stops it
		private void OnEnable()
		{
			if (m_play_on_awake && m_clip != null && !isPlaying)
			{
				Play();
			}
		}

		private void OnDisable()
		{
			Stop();
		}

		public void Play(ulong delay)
		{
			start(delay / 44100f);
		}

		public void PlayDelayed(float delay)
		{
			start(delay);
		}

		public void PlayScheduled(double time)
		{
			start(0f);
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				return;
			}
			float duration = clip.length / Math.Max(0.01f, Math.Abs(m_pitch));
			m_one_shot_end = Math.Max(m_one_shot_end, now() + duration);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_position_base = 0f;
			m_clock_base = now();
			m_one_shot_end = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (m_paused)
			{
				return;
			}
			update();
			rebase();
			m_paused = true;
		}

		public void UnPause()
		{
			if (!m_paused)
			{
				return;
			}
			m_paused = false;
			m_clock_base = now();
		}

		private void start(float delay)
		{
			if (m_clip == null)
			{
				return;
			}
			update();
			if (m_playing || (m_clip != null && m_position_base >= m_clip.length))
			{
				m_position_base = 0f;
			}
			m_playing = true;
			m_paused = false;
			// a delay is a start position before the clip's beginning
			m_position_base -= Math.Max(0f, delay) * Math.Abs(m_pitch);
			m_clock_base = now();
		}

		private float position()
		{
			float p = m_position_base;
			if (m_playing && !m_paused)
			{
				p += (now() - m_clock_base) * Math.Abs(m_pitch);
			}
			if (m_loop && m_clip != null && m_clip.length > 0f && p > m_clip.length)
			{
				p = Mathf.Repeat(p, m_clip.length);
			}
			return Math.Max(0f, p);
		}

		private void rebase()
		{
			if (m_playing && !m_paused)
			{
				m_position_base += (now() - m_clock_base) * Math.Abs(m_pitch);
			}
			m_clock_base = now();
		}

		// a non-looping clip that has played to its end stops and rewinds
		private void update()
		{
			if (!m_playing || m_paused || m_loop)
			{
				return;
			}
			float current = now();
			if (current <= m_clock_base)
			{
				return;
			}
			float length = m_clip != null ? m_clip.length : 0f;
			float p = m_position_base + (current - m_clock_base) * Math.Abs(m_pitch);
			if (p >= length || m_clip == null)
			{
				m_playing = false;
				m_position_base = 0f;
				m_clock_base = current;
			}
		}

		private static float now()
		{
			return Time.unscaledTime;
		}
	}
}
