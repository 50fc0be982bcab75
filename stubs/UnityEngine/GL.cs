// Engine stand-in (not Unity): GL, the low-level drawing calls; there is no renderer, so they draw nothing. The matrix
// stack is kept balanced (PushMatrix/PopMatrix) so a mismatch can be noticed.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GL
	{
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;
		public const int LINE_STRIP = 2;

		private static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();
		private static Matrix4x4 s_modelview = Matrix4x4.identity;

		public static Matrix4x4 modelview { get { return s_modelview; } set { s_modelview = value; } }
		public static bool wireframe { get; set; }
		public static bool invertCulling { get; set; }

		// host-facing: pushes not yet popped
		public static int matrix_depth { get { return s_stack.Count; } }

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

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void LoadIdentity()
		{
			s_modelview = Matrix4x4.identity;
		}

		public static void LoadProjectionMatrix(Matrix4x4 mat)
		{
		}

		public static void MultMatrix(Matrix4x4 m)
		{
			s_modelview = s_modelview * m;
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Vertex(Vector3 v)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void Color(Color c)
		{
		}

		public static void TexCoord(Vector3 v)
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}

		public static void Flush()
		{
		}

		public static void Viewport(Rect pixelRect)
		{
		}
	}
}
