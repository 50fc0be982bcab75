// Engine stand-in (not Unity): scenes. A scene is a builder (a C# Action registered by the start with
// SceneManager.register_scene) that creates the scene's objects. Loading one happens at the end of the current frame
// (at once when no frame is running, e.g. the host's first load): every scene object except the DontDestroyOnLoad
// ones is destroyed (OnDisable/OnDestroy), then the builder runs. LoadSceneAsync loads at the end of a later frame,
// once allowSceneActivation is true (progress stays at 0.9 until then). Also AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;

		public bool isDone
		{
			get { return m_done; }
		}

		public float progress
		{
			get { return m_progress; }
		}

		public bool allowSceneActivation { get; set; } = true;

		public int priority { get; set; }

		public event Action<AsyncOperation> completed;

		internal void complete()
		{
			m_done = true;
			m_progress = 1f;
			Action<AsyncOperation> handler = completed;
			if (handler != null)
			{
				try
				{
					handler(this);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		internal string m_name;
		internal int m_build_index;
		internal int m_handle;

		public string name
		{
			get { return m_name; }
		}

		public string path
		{
			get { return m_name == null ? null : "Assets/Scenes/" + m_name + ".unity"; }
		}

		public int buildIndex
		{
			get { return m_name == null ? -1 : m_build_index; }
		}

		public bool isLoaded
		{
			get { return m_name != null && m_handle == SceneManager.s_active.m_handle; }
		}

		public bool IsValid()
		{
			return m_name != null;
		}

		public int rootCount
		{
			get { return GetRootGameObjects().Length; }
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			if (!isLoaded)
			{
				return roots.ToArray();
			}
			foreach (GameObject go in GameObject.all_scene_objects(true))
			{
				if ((object)go.transform.parent == null)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public override int GetHashCode()
		{
			return m_handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).m_handle == m_handle;
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_handle == rhs.m_handle;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_handle != rhs.m_handle;
		}
	}

	public class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static readonly List<string> s_order = new List<string>();
		internal static Scene s_active;
		static int s_next_handle = 1;

		/// <summary>Host-facing: registers the builder of a scene (its objects made in code), loaded by LoadScene(name).</summary>
		public static void register_scene(string name, Action builder)
		{
			if (!s_builders.ContainsKey(name))
			{
				s_order.Add(name);
			}
			s_builders[name] = builder;
		}

		internal static void reset(bool clear_registrations)
		{
			if (clear_registrations)
			{
				s_builders.Clear();
				s_order.Clear();
			}
			s_active = default(Scene);
		}

		internal static void set_active(string name)
		{
			Scene scene = new Scene();
			scene.m_name = name;
			scene.m_build_index = s_order.IndexOf(name);
			scene.m_handle = s_next_handle++;
			s_active = scene;
		}

		static string name_of(int sceneBuildIndex)
		{
			return sceneBuildIndex >= 0 && sceneBuildIndex < s_order.Count ? s_order[sceneBuildIndex] : "#" + sceneBuildIndex;
		}

		public static int sceneCount
		{
			get { return s_active.m_name == null ? 0 : 1; }
		}

		public static int sceneCountInBuildSettings
		{
			get { return s_order.Count; }
		}

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static Scene GetSceneByName(string name)
		{
			return s_active.m_name == name ? s_active : default(Scene);
		}

		public static Scene GetSceneAt(int index)
		{
			return index == 0 ? s_active : default(Scene);
		}

		public static void LoadScene(string sceneName)
		{
			Engine.request_scene_load(sceneName, LoadSceneMode.Single, null);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Engine.request_scene_load(sceneName, mode, null);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(name_of(sceneBuildIndex));
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			LoadScene(name_of(sceneBuildIndex), mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation operation = new AsyncOperation();
			if (!Engine.request_scene_load(sceneName, mode, operation))
			{
				return null;
			}
			return operation;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(name_of(sceneBuildIndex), LoadSceneMode.Single);
		}
	}
}
