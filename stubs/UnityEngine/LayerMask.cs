// Engine stand-in (not Unity): LayerMask, a 32-bit layer set converting to and from int, with layer names.
// Unity's built-in layer names are known; a start builder may name more with LayerMask.set_layer_name(index, name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		private static readonly string[] s_names = new string[32];

		static LayerMask()
		{
			s_names[0] = "Default";
			s_names[1] = "TransparentFX";
			s_names[2] = "Ignore Raycast";
			s_names[4] = "Water";
			s_names[5] = "UI";
		}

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
