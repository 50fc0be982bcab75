// Engine stand-in (not Unity): AudioSource; no sound is made. A source keeps its settings and "plays" its clip in
// unscaled game time (audio ignores Time.timeScale, as Unity's): isPlaying stays true for the clip's length (for ever
// with loop) until Stop/Pause. PlayOneShot counts as playing for that clip's length. As with Unity's playOnAwake (on by
// default; nothing turns it off here), the clip starts when the source is enabled (e.g. an instantiated prefab);
// disabling stops it.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private float m_volume = 1f;
		private bool m_loop;

		// playback: while m_playing and not paused, position = m_position_base + (now - m_clock_base)
		private bool m_playing;
		private bool m_paused;
		private float m_position_base;
		private float m_clock_base;
		private float m_one_shot_end = float.NegativeInfinity;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }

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

		public void Play()
		{
			start();
		}

		// Unity's playOnAwake (always on here): a source with a clip starts when its object becomes active; deactivating
		// stops it
		private void OnEnable()
		{
			if (m_clip != null && !isPlaying)
			{
				Play();
			}
		}

		private void OnDisable()
		{
			Stop();
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				return;
			}
			m_one_shot_end = Math.Max(m_one_shot_end, now() + clip.length);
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

		private void start()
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
			m_clock_base = now();
		}

		private float position()
		{
			float p = m_position_base;
			if (m_playing && !m_paused)
			{
				p += now() - m_clock_base;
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
				m_position_base += now() - m_clock_base;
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
			float p = m_position_base + (current - m_clock_base);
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
