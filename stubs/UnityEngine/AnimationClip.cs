// Engine stand-in (not Unity): AnimationClip (a named length and wrap mode; nothing is sampled) and WrapMode.
// A start builder makes a placeholder with AnimationClip.create_blank("open", 0.5f) (or new AnimationClip + change_length).
using System;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public sealed class AnimationClip : Motion
	{
		private float m_length;
		private float m_frame_rate = 60f;
		private WrapMode m_wrap_mode = WrapMode.Default;
		private bool m_legacy = true;
		private Bounds m_local_bounds;

		public AnimationClip()
		{
		}

		// host/builder-facing: a blank clip of the given name and length (seconds)
		public static AnimationClip create_blank(string name, float length, WrapMode wrap_mode = WrapMode.Default)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.m_length = length;
			clip.m_wrap_mode = wrap_mode;
			return clip;
		}

		// host/builder-facing: sets the length in seconds
		public void change_length(float length)
		{
			m_length = length;
		}

		public float length { get { return m_length; } }
		public float frameRate { get { return m_frame_rate; } set { m_frame_rate = value; } }
		public WrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }
		public bool legacy { get { return m_legacy; } set { m_legacy = value; } }
		public Bounds localBounds { get { return m_local_bounds; } set { m_local_bounds = value; } }
		public bool empty { get { return m_length <= 0f; } }

		// no animated properties are applied
		public void SampleAnimation(GameObject go, float time)
		{
		}

		// a curve makes the clip at least as long as the curve's last key
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0)
			{
				m_length = Math.Max(m_length, curve[curve.length - 1].time);
			}
		}

		public void ClearCurves()
		{
		}

		public void EnsureQuaternionContinuity()
		{
		}
	}

	// base of animation clips (as Unity's)
	public class Motion : Object
	{
	}
}
