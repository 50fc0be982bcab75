// Engine stand-in (not Unity): AnimationClip (a named length and wrap mode; nothing is sampled), its AnimationEvents
// (a function called at a time of the clip: the Animation playing it sends them, see Animation.cs) and WrapMode.
// A start builder makes a placeholder with AnimationClip.create_blank("open", 0.5f).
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
	}

	public sealed class AnimationClip : Motion
	{
		private float m_length;
		private WrapMode m_wrap_mode = WrapMode.Default;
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

		public float length { get { return m_length; } }
		public WrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }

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
