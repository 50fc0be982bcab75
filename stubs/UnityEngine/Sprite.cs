// Engine stand-in (not Unity): Sprite, a region of a texture with a pivot and pixels-per-unit (nothing is drawn).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		private Rect m_rect;
		private Vector2 m_pivot;
		private float m_pixels_per_unit = 100f;

		// local bounds: the rectangle in units, placed so the pivot is at the origin
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(m_rect.width, m_rect.height) / m_pixels_per_unit;
				Vector2 center = (new Vector2(m_rect.width, m_rect.height) * 0.5f - m_pivot) / m_pixels_per_unit;
				return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}
	}
}
