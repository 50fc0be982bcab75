// Engine stand-in (not Unity): Shader, a named shader (no code). Shader.Find(name) gives one shader object per name.
// Every shader declares _Color and _MainTex, which makes Material.HasProperty true for them.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		private readonly HashSet<string> m_properties = new HashSet<string>();
		private int m_render_queue = 2000;

		private Shader(string shader_name)
		{
			name = shader_name;
			m_properties.Add("_Color");
			m_properties.Add("_MainTex");
			string lower = shader_name.ToLowerInvariant();
			if (lower.Contains("transparent") || lower.Contains("particles") || lower.Contains("unlit/text"))
			{
				m_render_queue = 3000;
			}
		}

		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader(name);
				shader.m_is_asset = true;
				s_shaders[name] = shader;
			}
			return shader;
		}

		public int renderQueue { get { return m_render_queue; } }

		internal bool declares(string property_name)
		{
			return m_properties.Contains(property_name);
		}
	}
}
