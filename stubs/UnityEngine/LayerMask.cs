// Engine stand-in (not Unity): LayerMask, a 32-bit layer set made from an int (value reads it back).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask result = new LayerMask();
			result.m_Mask = intVal;
			return result;
		}
	}
}
