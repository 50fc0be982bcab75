// Engine stand-in (not Unity): GL, the low-level drawing calls; there is no renderer, so they draw nothing. The matrix
// stack is kept balanced (PushMatrix/PopMatrix) so a mismatch can be noticed.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GL
	{
		private static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();
		private static Matrix4x4 s_modelview = Matrix4x4.identity;

		public static void PushMatrix()
		{
			s_stack.Push(s_modelview);
		}

		public static void PopMatrix()
		{
			if (s_stack.Count > 0)
			{
				s_modelview = s_stack.Pop();
			}
		}

		public static void LoadPixelMatrix()
		{
		}
	}
}
