// Engine stand-in (not Unity): Shader, a named shader (no code). Shader.Find(name) gives one shader object per name.
// Every shader declares _Color and _MainTex; a start builder declares more with declare_property(name) (e.g. the haunted
// machine's effect parameters), which makes Material.HasProperty true for them.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_property_ids = new Dictionary<string, int>();
		private static readonly List<string> s_property_names = new List<string>();
		private static int s_global_lod = int.MaxValue;
		private static readonly Dictionary<string, float> s_global_floats = new Dictionary<string, float>();
		private static readonly Dictionary<string, Color> s_global_colors = new Dictionary<string, Color>();

		private readonly HashSet<string> m_properties = new HashSet<string>();
		private int m_render_queue = 2000;
		private int m_maximum_lod = -1;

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
		public bool isSupported { get { return true; } }
		public int maximumLOD { get { return m_maximum_lod; } set { m_maximum_lod = value; } }
		public static int globalMaximumLOD { get { return s_global_lod; } set { s_global_lod = value; } }

		// host/builder-facing: the shader has this property (Material.HasProperty answers true)
		public void declare_property(string property_name)
		{
			m_properties.Add(property_name);
		}

		// host/builder-facing: sets the queue the shader renders in
		public void set_render_queue(int queue)
		{
			m_render_queue = queue;
		}

		internal bool declares(string property_name)
		{
			return m_properties.Contains(property_name);
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_property_ids.TryGetValue(name, out id))
			{
				id = s_property_names.Count;
				s_property_names.Add(name);
				s_property_ids[name] = id;
			}
			return id;
		}

		internal static string name_of(int id)
		{
			return id >= 0 && id < s_property_names.Count ? s_property_names[id] : string.Empty;
		}

		public static void SetGlobalFloat(string name, float value)
		{
			s_global_floats[name] = value;
		}

		public static float GetGlobalFloat(string name)
		{
			float value;
			return s_global_floats.TryGetValue(name, out value) ? value : 0f;
		}

		public static void SetGlobalColor(string name, Color value)
		{
			s_global_colors[name] = value;
		}

		public static Color GetGlobalColor(string name)
		{
			Color value;
			return s_global_colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
		}

		public static void EnableKeyword(string keyword)
		{
		}

		public static void DisableKeyword(string keyword)
		{
		}

		public static void WarmupAllShaders()
		{
		}
	}
}
