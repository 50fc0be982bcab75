// Engine stand-in (not Unity): AnimationCurve and Keyframe; Evaluate is Hermite interpolation between keys using their
// tangents (an infinite tangent steps), with clamped ends (the pre/post wrap modes stay ClampForever; nothing sets them
// here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		private List<Keyframe> m_keys = new List<Keyframe>();
		/// <summary>
		/// Unity lets scripts set preWrapMode and postWrapMode, but this stub has no such members,
		/// so both stay ClampForever and the Loop and PingPong branches of wrap_time are never
		/// reached.
		/// </summary>
		private WrapMode m_pre_wrap_mode = WrapMode.ClampForever;
		private WrapMode m_post_wrap_mode = WrapMode.ClampForever;

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null)
			{
				m_keys.AddRange(keys);
				sort_keys();
			}
		}

		public Keyframe[] keys
		{
			get
			{
				return m_keys.ToArray();
			}
			set
			{
				m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
				sort_keys();
			}
		}

		public float Evaluate(float time)
		{
			int count = m_keys.Count;
			if (count == 0)
			{
				return 0f;
			}
			if (count == 1)
			{
				return m_keys[0].value;
			}
			Keyframe first = m_keys[0];
			Keyframe last = m_keys[count - 1];
			float start = first.time;
			float end = last.time;
			float span = end - start;
			if (time < start)
			{
				time = wrap_time(time, start, span, m_pre_wrap_mode);
			}
			else if (time > end)
			{
				time = wrap_time(time, start, span, m_post_wrap_mode);
			}
			if (time <= start)
			{
				return first.value;
			}
			if (time >= end)
			{
				return last.value;
			}
			int index = 0;
			while (index < count - 2 && time >= m_keys[index + 1].time)
			{
				index++;
			}
			return hermite(m_keys[index], m_keys[index + 1], time);
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		private void sort_keys()
		{
			m_keys.Sort(delegate (Keyframe a, Keyframe b) { return a.time.CompareTo(b.time); });
		}

		private static float wrap_time(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f)
			{
				return start;
			}
			if (mode == WrapMode.Loop)
			{
				return start + Mathf.Repeat(time - start, span);
			}
			if (mode == WrapMode.PingPong)
			{
				return start + Mathf.PingPong(time - start, span);
			}
			return time;
		}

		private static float hermite(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k0.value;
			}
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
