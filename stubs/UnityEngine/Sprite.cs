// Engine stand-in (not Unity): Sprite, a region of a texture with a pivot and pixels-per-unit (nothing is drawn).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		private Texture2D m_texture;
		private Rect m_rect;
		private Vector2 m_pivot;
		private float m_pixels_per_unit = 100f;
		private Vector4 m_border;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.m_texture = texture;
			sprite.m_rect = rect;
			sprite.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.m_pixels_per_unit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
			sprite.name = texture != null ? texture.name : string.Empty;
			return sprite;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite sprite = Create(texture, rect, pivot, pixelsPerUnit);
			sprite.m_border = border;
			return sprite;
		}

		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }
		public Rect textureRect { get { return m_rect; } }
		public Vector2 textureRectOffset { get { return Vector2.zero; } }
		public Vector2 pivot { get { return m_pivot; } }
		public float pixelsPerUnit { get { return m_pixels_per_unit; } }
		public Vector4 border { get { return m_border; } }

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

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}
}
