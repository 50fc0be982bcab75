// Engine stand-in (not Unity): AudioClip, a named length of silence (no audio is decoded or played).
// A start builder makes a placeholder with AudioClip.create_blank("coin_drop", 0.4f), or Unity's own
// AudioClip.Create(name, lengthSamples, channels, frequency, stream) (length = lengthSamples / frequency).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private int m_samples;
		private int m_frequency = 44100;

		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = Math.Max(0, lengthSamples);
			clip.m_frequency = Math.Max(1, frequency);
			return clip;
		}

		// host/builder-facing: a silent clip of the given name and length (seconds)
		public static AudioClip create_blank(string name, float length_seconds)
		{
			return Create(name, (int)Math.Round(Math.Max(0f, length_seconds) * 44100f), 1, 44100, false);
		}
	}
}
