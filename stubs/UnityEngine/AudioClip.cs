// Engine stand-in (not Unity): AudioClip, a named length of silence (no audio is decoded or played).
// A start builder makes a placeholder with AudioClip.create_blank("coin_drop", 0.4f), or Unity's own
// AudioClip.Create(name, lengthSamples, channels, frequency, stream) (length = lengthSamples / frequency).
using System;

namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3
	}

	public sealed class AudioClip : Object
	{
		private int m_samples;
		private int m_channels = 1;
		private int m_frequency = 44100;
		private float[] m_data;
		private bool m_loaded = true;

		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }
		public int samples { get { return m_samples; } }
		public int channels { get { return m_channels; } }
		public int frequency { get { return m_frequency; } }
		public bool preloadAudioData { get { return true; } }
		public bool loadInBackground { get { return false; } }
		public AudioDataLoadState loadState { get { return m_loaded ? AudioDataLoadState.Loaded : AudioDataLoadState.Unloaded; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = Math.Max(0, lengthSamples);
			clip.m_channels = Math.Max(1, channels);
			clip.m_frequency = Math.Max(1, frequency);
			return clip;
		}

		// host/builder-facing: a silent clip of the given name and length (seconds)
		public static AudioClip create_blank(string name, float length_seconds)
		{
			return Create(name, (int)Math.Round(Math.Max(0f, length_seconds) * 44100f), 1, 44100, false);
		}

		public bool LoadAudioData()
		{
			m_loaded = true;
			return true;
		}

		public bool UnloadAudioData()
		{
			m_loaded = false;
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (data == null)
			{
				return false;
			}
			int total = m_samples * m_channels;
			if (m_data == null)
			{
				m_data = new float[total];
			}
			int start = offsetSamples * m_channels;
			for (int i = 0; i < data.Length && start + i < total; i++)
			{
				m_data[start + i] = data[i];
			}
			return true;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			if (data == null)
			{
				return false;
			}
			int total = m_samples * m_channels;
			int start = offsetSamples * m_channels;
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = m_data != null && start + i < total ? m_data[start + i] : 0f;
			}
			return true;
		}
	}
}
