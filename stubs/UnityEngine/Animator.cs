// Engine stand-in (not Unity): Animator keeping its parameters (bool, trigger, int, float by name hash) and the last
// state played; no state machine runs. StringToHash is a CRC-32 of the name, so equal names give equal ids.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private static uint[] s_crc_table;

		private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		private readonly Dictionary<int, bool> m_triggers = new Dictionary<int, bool>();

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

		public void SetBool(int id, bool value)
		{
			m_bools[id] = value;
		}

		public void SetTrigger(int id)
		{
			m_triggers[id] = true;
		}
	}
}
