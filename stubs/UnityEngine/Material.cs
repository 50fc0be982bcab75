// Engine stand-in (not Unity): Material, a shader plus named property values (floats, colors, textures, texture
// offsets) kept by name. HasProperty is true for a property the shader declares (see Shader) or that was set on the
// material.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Shader m_shader;
		private int m_render_queue = -1;
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_texture_offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			m_shader = shader;
			name = string.Empty;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
			m_shader = source.m_shader;
			m_render_queue = source.m_render_queue;
		}

		public int renderQueue
		{
			get
			{
				if (m_render_queue >= 0)
				{
					return m_render_queue;
				}
				return m_shader != null ? m_shader.renderQueue : 2000;
			}
			set
			{
				m_render_queue = value;
			}
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			if (propertyName == null)
			{
				return false;
			}
			if (m_shader != null && m_shader.declares(propertyName))
			{
				return true;
			}
			return m_floats.ContainsKey(propertyName) || m_colors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
		}

		public void SetFloat(string name, float value)
		{
			m_floats[name] = value;
		}

		/// <summary>
		/// An unset float reads 0 here even when the shader declares it; Unity gives the shader's
		/// default value.
		/// </summary>
		public float GetFloat(string name)
		{
			float value;
			return m_floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetColor(string name, Color value)
		{
			m_colors[name] = value;
		}

		/// <summary>
		/// An unset color reads white for _Color and transparent black for any other name, whatever
		/// the shader declares; Unity gives the shader's default value.
		/// </summary>
		public Color GetColor(string name)
		{
			Color value;
			if (m_colors.TryGetValue(name, out value))
			{
				return value;
			}
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string name, Texture value)
		{
			m_textures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_textures.TryGetValue(name, out value) ? value : null;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			m_texture_offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 value;
			return m_texture_offsets.TryGetValue(name, out value) ? value : Vector2.zero;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_floats = new Dictionary<string, float>(mat.m_floats);
			m_colors = new Dictionary<string, Color>(mat.m_colors);
			m_textures = new Dictionary<string, Texture>(mat.m_textures);
			m_texture_offsets = new Dictionary<string, Vector2>(mat.m_texture_offsets);
		}
	}
}
