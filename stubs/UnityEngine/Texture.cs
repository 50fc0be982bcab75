// Engine stand-in (not Unity): Texture and Texture2D. A Texture2D keeps its size and pixels (SetPixels/GetPixels);
// nothing is uploaded or drawn. A start builder makes a placeholder with new Texture2D(width, height) (name it).
using System;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		R16 = 9,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		RFloat = 18,
		RGBAFloat = 20,
		ETC_RGB4 = 34,
		ETC2_RGBA8 = 47
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;
		private FilterMode m_filter_mode = FilterMode.Bilinear;
		private TextureWrapMode m_wrap_mode = TextureWrapMode.Repeat;
		private int m_aniso_level = 1;
		private float m_mip_map_bias;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get { return m_filter_mode; } set { m_filter_mode = value; } }
		public TextureWrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }
		public int anisoLevel { get { return m_aniso_level; } set { m_aniso_level = value; } }
		public float mipMapBias { get { return m_mip_map_bias; } set { m_mip_map_bias = value; } }
		public Vector2 texelSize { get { return new Vector2(m_width > 0 ? 1f / m_width : 0f, m_height > 0 ? 1f / m_height : 0f); } }

		public IntPtr GetNativeTexturePtr()
		{
			return IntPtr.Zero;
		}
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat m_format = TextureFormat.RGBA32;
		private bool m_mip_chain = true;
		private Color[] m_pixels;
		private int m_apply_count;

		public Texture2D(int width, int height)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_format = format;
			m_mip_chain = mipmap;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
			: this(width, height, format, mipmap)
		{
		}

		public static Texture2D whiteTexture { get { return filled(Color.white); } }
		public static Texture2D blackTexture { get { return filled(Color.black); } }

		public TextureFormat format { get { return m_format; } }
		public int mipmapCount { get { return m_mip_chain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_width, m_height)), 2)) : 1; } }

		// host-facing: how many times Apply was called (the pixels were "uploaded")
		public int apply_count { get { return m_apply_count; } }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			{
				return;
			}
			ensure_pixels();
			m_pixels[y * m_width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_pixels == null || m_width == 0 || m_height == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			x = Mathf.Clamp(x, 0, m_width - 1);
			y = Mathf.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			return GetPixel((int)(u * m_width), (int)(v * m_height));
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			SetPixels(colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			ensure_pixels();
			for (int row = 0; row < blockHeight; row++)
			{
				for (int column = 0; column < blockWidth; column++)
				{
					int px = x + column;
					int py = y + row;
					if (px >= 0 && py >= 0 && px < m_width && py < m_height)
					{
						m_pixels[py * m_width + px] = colors[row * blockWidth + column];
					}
				}
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			Color[] converted = new Color[colors.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				converted[i] = colors[i];
			}
			SetPixels(converted);
		}

		public Color[] GetPixels()
		{
			ensure_pixels();
			return (Color[])m_pixels.Clone();
		}

		public Color32[] GetPixels32()
		{
			ensure_pixels();
			Color32[] result = new Color32[m_pixels.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = m_pixels[i];
			}
			return result;
		}

		public void Apply()
		{
			m_apply_count++;
		}

		public void Apply(bool updateMipmaps)
		{
			Apply();
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
			Apply();
		}

		public bool Resize(int width, int height)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_pixels = null;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_format = format;
			m_mip_chain = hasMipMap;
			return Resize(width, height);
		}

		private void ensure_pixels()
		{
			int count = m_width * m_height;
			if (m_pixels == null || m_pixels.Length != count)
			{
				Color[] pixels = new Color[count];
				for (int i = 0; i < count; i++)
				{
					pixels[i] = Color.white;
				}
				m_pixels = pixels;
			}
		}

		private static Texture2D filled(Color color)
		{
			Texture2D texture = new Texture2D(4, 4);
			Color[] pixels = new Color[16];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = color;
			}
			texture.SetPixels(pixels);
			texture.Apply();
			return texture;
		}
	}
}
