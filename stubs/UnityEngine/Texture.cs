// Engine stand-in (not Unity): Texture and Texture2D. A Texture2D keeps its size; its pixels are not kept (nothing
// reads them back), nothing is uploaded or drawn. A start builder makes a placeholder with new Texture2D(width, height)
// (name it).
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public sealed class Texture2D : Texture
	{

		public Texture2D(int width, int height)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
		}

		public void Apply()
		{
		}
	}
}
