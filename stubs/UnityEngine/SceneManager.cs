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
	}

	public struct Scene
	{
		internal string m_name;
		internal int m_handle;

		public string name
		{
			get { return m_name; }
		}

		public override int GetHashCode()
		{
			return m_handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).m_handle == m_handle;
		}
	}

	public class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static Scene s_active;
		static int s_next_handle = 1;

		/// <summary>Host-facing: registers the builder of a scene (its objects made in code), loaded by LoadScene(name).</summary>
		public static void register_scene(string name, Action builder)
		{
			s_builders[name] = builder;
		}

		internal static void reset(bool clear_registrations)
		{
			if (clear_registrations)
			{
				s_builders.Clear();
			}
			s_active = default(Scene);
		}

		internal static void set_active(string name)
		{
			Scene scene = new Scene();
			scene.m_name = name;
			scene.m_handle = s_next_handle++;
			s_active = scene;
		}

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static void LoadScene(string sceneName)
		{
			Engine.request_scene_load(sceneName, LoadSceneMode.Single, null);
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
	}
}
