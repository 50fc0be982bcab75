// Engine stand-in (not Unity): Animator. No state machine runs and nothing reads parameters back, so SetBool/SetTrigger
// keep nothing. StringToHash is a CRC-32 of the name, so equal names give equal ids.
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private static uint[] s_crc_table;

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
		}

		public void SetTrigger(int id)
		{
		}
	}
}
