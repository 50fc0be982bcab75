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

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask result = new LayerMask();
			result.m_Mask = intVal;
			return result;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= 32)
			{
				return string.Empty;
			}
			return s_names[layer] ?? string.Empty;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
			{
				if (s_names[i] != null && s_names[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}

		// names a user layer (8..31, or any index) for NameToLayer/LayerToName/GetMask
		public static void set_layer_name(int layer, string layer_name)
		{
			if (layer >= 0 && layer < 32)
			{
				s_names[layer] = layer_name;
			}
		}
	}
}
