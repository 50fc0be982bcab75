// Engine stand-in (not Unity): Material, a shader plus named property values (floats, colors, vectors, textures,
// texture offsets/scales, keywords) kept by name. HasProperty is true for a property the shader declares (see Shader)
// or that was set on the material.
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
		private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_texture_offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_texture_scales = new Dictionary<string, Vector2>();
		private HashSet<string> m_keywords = new HashSet<string>();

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

		public Shader shader { get { return m_shader; } set { m_shader = value; } }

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
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public int passCount { get { return 1; } }

		public string[] shaderKeywords
		{
			get
			{
				return new List<string>(m_keywords).ToArray();
			}
			set
			{
				m_keywords = new HashSet<string>(value ?? new string[0]);
			}
		}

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
			return m_floats.ContainsKey(propertyName) || m_colors.ContainsKey(propertyName) || m_vectors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
		}

		public bool HasProperty(int nameID)
		{
			return HasProperty(Shader.name_of(nameID));
		}

		public void SetFloat(string name, float value)
		{
			m_floats[name] = value;
		}

		public void SetFloat(int nameID, float value)
		{
			SetFloat(Shader.name_of(nameID), value);
		}

		public float GetFloat(string name)
		{
			float value;
			return m_floats.TryGetValue(name, out value) ? value : 0f;
		}

		public float GetFloat(int nameID)
		{
			return GetFloat(Shader.name_of(nameID));
		}

		public void SetInt(string name, int value)
		{
			SetFloat(name, value);
		}

		public void SetInt(int nameID, int value)
		{
			SetFloat(nameID, value);
		}

		public int GetInt(string name)
		{
			return (int)GetFloat(name);
		}

		public int GetInt(int nameID)
		{
			return (int)GetFloat(nameID);
		}

		public void SetColor(string name, Color value)
		{
			m_colors[name] = value;
		}

		public void SetColor(int nameID, Color value)
		{
			SetColor(Shader.name_of(nameID), value);
		}

		public Color GetColor(string name)
		{
			Color value;
			if (m_colors.TryGetValue(name, out value))
			{
				return value;
			}
			Vector4 vector;
			if (m_vectors.TryGetValue(name, out vector))
			{
				return vector;
			}
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public Color GetColor(int nameID)
		{
			return GetColor(Shader.name_of(nameID));
		}

		public void SetVector(string name, Vector4 value)
		{
			m_vectors[name] = value;
		}

		public void SetVector(int nameID, Vector4 value)
		{
			SetVector(Shader.name_of(nameID), value);
		}

		public Vector4 GetVector(string name)
		{
			Vector4 value;
			if (m_vectors.TryGetValue(name, out value))
			{
				return value;
			}
			Color color;
			if (m_colors.TryGetValue(name, out color))
			{
				return color;
			}
			return Vector4.zero;
		}

		public Vector4 GetVector(int nameID)
		{
			return GetVector(Shader.name_of(nameID));
		}

		public void SetTexture(string name, Texture value)
		{
			m_textures[name] = value;
		}

		public void SetTexture(int nameID, Texture value)
		{
			SetTexture(Shader.name_of(nameID), value);
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_textures.TryGetValue(name, out value) ? value : null;
		}

		public Texture GetTexture(int nameID)
		{
			return GetTexture(Shader.name_of(nameID));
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

		public void SetTextureScale(string name, Vector2 value)
		{
			m_texture_scales[name] = value;
		}

		public Vector2 GetTextureScale(string name)
		{
			Vector2 value;
			return m_texture_scales.TryGetValue(name, out value) ? value : Vector2.one;
		}

		public void EnableKeyword(string keyword)
		{
			m_keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			m_keywords.Remove(keyword);
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return m_keywords.Contains(keyword);
		}

		public bool SetPass(int pass)
		{
			return true;
		}

		public void Lerp(Material start, Material end, float t)
		{
			foreach (KeyValuePair<string, float> pair in start.m_floats)
			{
				SetFloat(pair.Key, Mathf.Lerp(pair.Value, end.GetFloat(pair.Key), t));
			}
			foreach (KeyValuePair<string, Color> pair in start.m_colors)
			{
				SetColor(pair.Key, Color.Lerp(pair.Value, end.GetColor(pair.Key), t));
			}
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_floats = new Dictionary<string, float>(mat.m_floats);
			m_colors = new Dictionary<string, Color>(mat.m_colors);
			m_vectors = new Dictionary<string, Vector4>(mat.m_vectors);
			m_textures = new Dictionary<string, Texture>(mat.m_textures);
			m_texture_offsets = new Dictionary<string, Vector2>(mat.m_texture_offsets);
			m_texture_scales = new Dictionary<string, Vector2>(mat.m_texture_scales);
			m_keywords = new HashSet<string>(mat.m_keywords);
		}
	}
}
