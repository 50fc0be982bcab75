// Engine stand-in (not Unity): Sprite (nothing is drawn). Nothing here cuts a sprite out of a texture, so a sprite has
// no rectangle: its local bounds are an empty box at its origin.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		// local bounds: the rectangle in units, placed so the pivot is at the origin (an empty one here)
		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}
	}
}
