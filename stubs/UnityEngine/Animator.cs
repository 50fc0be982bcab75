// Engine stand-in (not Unity): Animator keeping its parameters (bool, trigger, int, float by name hash) and the last
// state played; no state machine runs. StringToHash is a CRC-32 of the name, so equal names give equal ids.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		private static uint[] s_crc_table;

		private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		private readonly Dictionary<int, bool> m_triggers = new Dictionary<int, bool>();
		private readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
		private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
		private float m_speed = 1f;
		private bool m_apply_root_motion;
		private RuntimeAnimatorController m_controller;
		private int m_state_hash;
		private float m_state_time;

		public float speed { get { return m_speed; } set { m_speed = value; } }
		public bool applyRootMotion { get { return m_apply_root_motion; } set { m_apply_root_motion = value; } }
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_controller; } set { m_controller = value; } }
		public bool isInitialized { get { return true; } }

		// host-facing: the name hash of the state last given to Play, and the trigger's value (set and not yet reset)
		public int played_state_hash { get { return m_state_hash; } }
		public float played_state_time { get { return m_state_time; } }
		public bool is_trigger_set(string name)
		{
			return GetTriggerValue(StringToHash(name));
		}

		public static int StringToHash(string name)
		{
			if (s_crc_table == null)
			{
				uint[] table = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[i] = c;
				}
				s_crc_table = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc = s_crc_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return unchecked((int)(crc ^ 0xFFFFFFFFu));
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			m_bools[id] = value;
		}

		public bool GetBool(string name)
		{
			return GetBool(StringToHash(name));
		}

		public bool GetBool(int id)
		{
			bool value;
			return m_bools.TryGetValue(id, out value) && value;
		}

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		public void SetTrigger(int id)
		{
			m_triggers[id] = true;
		}

		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		public void ResetTrigger(int id)
		{
			m_triggers[id] = false;
		}

		private bool GetTriggerValue(int id)
		{
			bool value;
			return m_triggers.TryGetValue(id, out value) && value;
		}

		public void SetInteger(string name, int value)
		{
			SetInteger(StringToHash(name), value);
		}

		public void SetInteger(int id, int value)
		{
			m_integers[id] = value;
		}

		public int GetInteger(string name)
		{
			return GetInteger(StringToHash(name));
		}

		public int GetInteger(int id)
		{
			int value;
			return m_integers.TryGetValue(id, out value) ? value : 0;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetFloat(int id, float value)
		{
			m_floats[id] = value;
		}

		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(StringToHash(name), value);
		}

		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			SetFloat(id, value);
		}

		public float GetFloat(string name)
		{
			return GetFloat(StringToHash(name));
		}

		public float GetFloat(int id)
		{
			float value;
			return m_floats.TryGetValue(id, out value) ? value : 0f;
		}

		public void Play(string stateName)
		{
			Play(StringToHash(stateName), -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(StringToHash(stateName), layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, 0f);
		}

		public void Play(int stateNameHash, int layer)
		{
			Play(stateNameHash, layer, 0f);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_state_hash = stateNameHash;
			m_state_time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName);
		}

		public void CrossFade(string stateName, float transitionDuration, int layer)
		{
			Play(stateName, layer);
		}

		public void CrossFade(int stateNameHash, float transitionDuration)
		{
			Play(stateNameHash);
		}

		public void Rebind()
		{
		}
	}
}
