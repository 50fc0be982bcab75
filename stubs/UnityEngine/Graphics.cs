// Engine stand-in (not Unity): Graphics, the immediate drawing calls; there is no renderer, so they draw nothing.
namespace UnityEngine
{
	public sealed class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}
	}
}
