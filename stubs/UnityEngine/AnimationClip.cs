// Engine stand-in (not Unity): AnimationClip (a named length and wrap mode; nothing is sampled), its AnimationEvents
// (a function called at a time of the clip: the Animation playing it sends them, see Animation.cs) and WrapMode.
// A start builder makes a placeholder with AnimationClip.create_blank("open", 0.5f) (or new AnimationClip + change_length).
using System;
using System.Collections.Generic;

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
		private List<AnimationEvent> m_events = new List<AnimationEvent>();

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

		// the clip's events, in time order
		public AnimationEvent[] events
		{
			get
			{
				return m_events.ToArray();
			}
			set
			{
				m_events = new List<AnimationEvent>(value ?? new AnimationEvent[0]);
				m_events.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
			m_events.Sort((a, b) => a.time.CompareTo(b.time));
		}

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

	// a function of the animated object's scripts called when the clip's time passes `time`, with one of the parameters
	// (the one the function takes) or none
	public sealed class AnimationEvent
	{
		public string functionName = string.Empty;
		public float time;
		public string stringParameter = string.Empty;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	// base of animation clips (as Unity's)
	public class Motion : Object
	{
	}
}
