// Engine stand-in (not Unity): GL, the low-level drawing calls; there is no renderer, so they draw nothing and no
// matrix is kept (nothing here reads one back).
namespace UnityEngine
{
	public sealed class GL
	{
		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadPixelMatrix()
		{
		}
	}
}
