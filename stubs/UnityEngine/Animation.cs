// Engine stand-in (not Unity): the legacy Animation component and AnimationState. Nothing is sampled; a state keeps its
// time, speed and weight, and "plays" in game time (Time.time): time = time at start + elapsed * speed. A state whose
// wrap mode is Once/Default stops (and rewinds) when its time passes the clip's length (or 0 when speed < 0); Loop,
// PingPong and ClampForever play until stopped. Clips are added with AddClip, or by setting `clip` (the default clip).
// playAutomatically (default true) plays the default clip when the component is enabled; disabling stops all states.
// Each frame (its Update) the component sends the events of its states' clips whose time the state passed since the
// last frame (also those up to its end when it ran out) to the scripts on its GameObject, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public sealed class AnimationState
	{
		private AnimationClip m_clip;
		private string m_name;
		private bool m_enabled;
		private float m_weight;
		private float m_speed = 1f;
		private int m_layer;
		private WrapMode m_wrap_mode = WrapMode.Default;
		// time at m_clock_base; the running time is m_time_base + (now - m_clock_base) * speed while enabled
		private float m_time_base;
		private float m_clock_base;
		// the events: the clip time they were sent up to (NaN: none sent yet since the start), and whether the state ran
		// out at its end (then the events up to it are still to be sent)
		private float m_events_sent_until = float.NaN;
		private bool m_ran_out;

		internal AnimationState(AnimationClip clip, string name)
		{
			m_clip = clip;
			m_name = name;
		}

		public AnimationClip clip { get { return m_clip; } }
		public string name { get { return m_name; } set { m_name = value; } }
		public float length { get { return m_clip != null ? m_clip.length : 0f; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }
		public WrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }

		public float speed
		{
			get
			{
				return m_speed;
			}
			set
			{
				update();
				rebase();
				m_speed = value;
			}
		}

		public float time
		{
			get
			{
				update();
				return running_time();
			}
			set
			{
				update();
				m_time_base = value;
				m_clock_base = now();
			}
		}

		public float normalizedTime
		{
			get
			{
				float len = length;
				return len > 0f ? time / len : 0f;
			}
			set
			{
				time = value * length;
			}
		}

		// playing: enabled and not run out (non-looping states stop at their end)
		internal bool is_playing
		{
			get
			{
				update();
				return m_enabled;
			}
		}

		internal void start()
		{
			update();
			rebase();
			m_enabled = true;
			m_weight = 1f;
			m_events_sent_until = float.NaN;
			m_ran_out = false;
		}

		// the events passed since the last call, in the order the state passed them
		internal List<AnimationEvent> passed_events()
		{
			List<AnimationEvent> passed = new List<AnimationEvent>();
			bool playing = is_playing;
			if (m_clip == null || (!playing && !m_ran_out))
			{
				return passed;
			}
			float now_time = playing ? running_time() : (m_speed >= 0f ? length : 0f);
			m_ran_out = false;
			float from = float.IsNaN(m_events_sent_until) ? (m_speed >= 0f ? float.NegativeInfinity : float.PositiveInfinity) : m_events_sent_until;
			foreach (AnimationEvent evt in m_clip.events)
			{
				if (m_speed >= 0f ? (evt.time > from && evt.time <= now_time) : (evt.time < from && evt.time >= now_time))
				{
					passed.Add(evt);
				}
			}
			if (m_speed < 0f)
			{
				passed.Reverse();
			}
			m_events_sent_until = now_time;
			return passed;
		}

		internal void stop()
		{
			m_enabled = false;
			m_time_base = 0f;
			m_clock_base = now();
		}

		private WrapMode effective_wrap_mode()
		{
			WrapMode mode = m_wrap_mode;
			if (mode == WrapMode.Default && m_clip != null)
			{
				mode = m_clip.wrapMode;
			}
			return mode == WrapMode.Default ? WrapMode.Once : mode;
		}

		// a non-looping state that has run past its end stops and rewinds
		private void update()
		{
			if (!m_enabled)
			{
				return;
			}
			WrapMode mode = effective_wrap_mode();
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
			{
				return;
			}
			float current = now();
			if (current <= m_clock_base)
			{
				return;
			}
			float t = running_time();
			float len = length;
			if ((m_speed >= 0f && t >= len) || (m_speed < 0f && t <= 0f))
			{
				stop();
				m_ran_out = true;
			}
		}

		private float running_time()
		{
			if (!m_enabled)
			{
				return m_time_base;
			}
			return m_time_base + (now() - m_clock_base) * m_speed;
		}

		private void rebase()
		{
			m_time_base = running_time();
			m_clock_base = now();
		}

		private static float now()
		{
			return Time.time;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private AnimationClip m_clip;
		private List<AnimationState> m_states = new List<AnimationState>();
		private bool m_play_automatically = true;
		private WrapMode m_wrap_mode = WrapMode.Default;

		// the default clip (Play() plays it); setting a clip that is not in the list adds it under its name
		public AnimationClip clip
		{
			get
			{
				return m_clip;
			}
			set
			{
				m_clip = value;
				if (value != null && find_state(value.name) == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public bool playAutomatically { get { return m_play_automatically; } set { m_play_automatically = value; } }

		public AnimationState this[string name]
		{
			get
			{
				return find_state(name);
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in m_states)
				{
					if (state.is_playing)
					{
						return true;
					}
				}
				return false;
			}
		}

		// Unity's playAutomatically: the default clip plays when the component becomes enabled; disabling stops all states
		private void OnEnable()
		{
			if (m_play_automatically && m_clip != null)
			{
				Play();
			}
		}

		private void OnDisable()
		{
			Stop();
		}

		// sends the clip events the states passed since the last frame
		private void Update()
		{
			foreach (AnimationState state in new List<AnimationState>(m_states))
			{
				foreach (AnimationEvent evt in state.passed_events())
				{
					send_event(evt);
				}
			}
		}

		private void send_event(AnimationEvent evt)
		{
			bool received = false;
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo method = Messages.find_method(script.GetType(), evt.functionName, 1);
				if (method == null)
				{
					continue;
				}
				System.Reflection.ParameterInfo[] parameters = method.GetParameters();
				object arg = null;
				if (parameters.Length == 1)
				{
					System.Type type = parameters[0].ParameterType;
					arg = type == typeof(string) ? evt.stringParameter : type == typeof(float) ? (object)evt.floatParameter
						: type == typeof(int) ? (object)evt.intParameter : type == typeof(AnimationEvent) ? evt : (object)evt.objectReferenceParameter;
				}
				object result;
				received |= Messages.call(method, script, arg, out result);
			}
			if (!received && evt.messageOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("AnimationEvent '" + evt.functionName + "' on animation '" + name + "' has no receiver!");
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = find_state(name);
			return state != null && state.is_playing;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			if (m_clip == null)
			{
				return false;
			}
			return Play(m_clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = find_state(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in m_states)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
				{
					other.stop();
				}
			}
			state.start();
			return true;
		}

		public void Blend(string animation)
		{
			Blend(animation, 1f, 0.3f);
		}

		// plays the state alongside the others (nothing else stops)
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = find_state(animation);
			if (state == null)
			{
				return;
			}
			if (!state.is_playing)
			{
				state.start();
			}
			state.weight = targetWeight;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_states)
			{
				state.stop();
			}
		}

		public void Stop(string name)
		{
			AnimationState state = find_state(name);
			if (state != null)
			{
				state.stop();
			}
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = find_state(name);
			return state != null ? state.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				return;
			}
			AnimationState existing = find_state(newName);
			if (existing != null)
			{
				m_states.Remove(existing);
			}
			AnimationState state = new AnimationState(clip, newName);
			state.wrapMode = m_wrap_mode;
			m_states.Add(state);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_states).GetEnumerator();
		}

		private AnimationState find_state(string name)
		{
			foreach (AnimationState state in m_states)
			{
				if (state.name == name)
				{
					return state;
				}
			}
			return null;
		}
	}
}
