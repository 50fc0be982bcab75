// Engine stand-in (not Unity): Graphics, the immediate drawing calls; there is no renderer, so they draw nothing.
namespace UnityEngine
{
	public sealed class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
		{
		}

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
		{
		}

		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
		{
		}

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
		}

		public static void Blit(Texture source, Material mat)
		{
		}
	}
}
