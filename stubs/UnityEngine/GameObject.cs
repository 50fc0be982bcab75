// Engine stand-in (not Unity): GameObject, a named node with a Transform, components, tag, layer and active state.
// Host-facing extra (snake_case): GameObject.new_asset(name[, parent]) creates a prefab template (an asset: outside the
// scene, no messages, not found by Find/FindObjectsOfType, survives LoadScene; Instantiate gives a live scene clone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Models a scene node that owns a Transform (added as its first component), further
	/// components, a tag, a layer and active flags; the scene constructor registers the object with
	/// Engine, while the asset path only marks it as an asset. AddComponent checks the type, adds
	/// RequireComponent dependencies first, creates the instance by reflection, attaches it, and
	/// passes it to Engine for activation when the object is both in the scene and active in the
	/// hierarchy. Lookups skip destroyed components, and child searches go depth first, skipping
	/// inactive subtrees unless includeInactive is set.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>(4);
		internal bool m_active_self = true;
		internal bool m_active_h;
		internal bool m_in_scene;
		internal bool m_dont_destroy_on_load;
		internal string m_tag = "Untagged";
		internal int m_layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		/// <summary>Internal: a GameObject that is (scene) or is not (asset or clone under construction) in the scene.</summary>
		internal GameObject(string name, bool scene)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_game_object = this;
			m_components.Add(m_transform);
			if (scene)
			{
				Engine.register_scene_object(this);
				m_active_h = true;
			}
			else
			{
				m_is_asset = true;
				m_active_h = true;
			}
		}

		/// <summary>Host-facing: creates a prefab template root (an asset). Children made with `new GameObject(..)` and parented
		/// under it (SetParent) become part of the asset; so do objects parented under any asset object. Give them their
		/// components after parenting, so no message reaches them.</summary>
		public static GameObject new_asset(string name)
		{
			return new GameObject(name, false);
		}

		/// <summary>Host-facing: creates an asset GameObject as a child of another asset object.</summary>
		public static GameObject new_asset(string name, Transform parent)
		{
			GameObject go = new GameObject(name, false);
			if ((object)parent != null)
			{
				go.m_transform.SetParent(parent, false);
			}
			return go;
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_active_self; }
		}

		public bool activeInHierarchy
		{
			get { return m_active_h && !m_destroyed; }
		}

		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (m_destroyed || m_active_self == value)
			{
				return;
			}
			m_active_self = value;
			Engine.refresh_activation(this);
		}

		public string tag
		{
			get { return m_tag; }
			// Any non-empty string is stored in this stub, unlike Unity, which rejects a tag that
			// is not defined in the tag manager.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public int layer
		{
			get { return m_layer; }
			// Any int is stored in this stub, unlike Unity, which rejects a layer outside 0 to 31.
			set { m_layer = value; }
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
			{
				Debug.LogError("AddComponent asking for invalid type '" + (componentType == null ? "null" : componentType.Name) + "'");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return m_transform;
			}
			add_required_components(componentType);
			Component component;
			try
			{
				component = (Component)System.Activator.CreateInstance(componentType, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			attach(component);
			if (m_in_scene && m_active_h)
			{
				Engine.activate_component(component);
			}
			return component;
		}

		internal void attach(Component component)
		{
			component.m_game_object = this;
			m_components.Add(component);
		}

		void add_required_components(Type componentType)
		{
			object[] requirements = componentType.GetCustomAttributes(typeof(RequireComponent), true);
			for (int i = 0; i < requirements.Length; i++)
			{
				RequireComponent requirement = (RequireComponent)requirements[i];
				add_required(requirement.m_Type0);
			}
		}

		void add_required(Type type)
		{
			if (type == null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
			{
				return;
			}
			if ((object)GetComponent(type) == null)
			{
				AddComponent(type);
			}
		}

		public Component GetComponent(Type type)
		{
			List<Component> components = m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (type.IsInstanceOfType(component) && !component.m_destroyed)
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			List<Component> components = m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (component is T && !component.m_destroyed)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			collect(this, result);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)find_in_children(this, typeof(T), includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			collect_in_children(this, includeInactive, result);
			return result.ToArray();
		}

		internal static void collect<T>(GameObject go, List<T> result)
		{
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (component is T && !component.m_destroyed)
				{
					result.Add((T)(object)component);
				}
			}
		}

		internal static Component find_in_children(GameObject go, Type type, bool include_inactive)
		{
			if (!include_inactive && !go.m_active_h)
			{
				return null;
			}
			Component component = go.GetComponent(type);
			if ((object)component != null)
			{
				return component;
			}
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				component = find_in_children(children[i].m_game_object, type, include_inactive);
				if ((object)component != null)
				{
					return component;
				}
			}
			return null;
		}

		internal static void collect_in_children<T>(GameObject go, bool include_inactive, List<T> result)
		{
			if (!include_inactive && !go.m_active_h)
			{
				return;
			}
			collect(go, result);
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				collect_in_children(children[i].m_game_object, include_inactive, result);
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			Messages.send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.send(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.send(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Messages.broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			return Engine.find_game_object(name);
		}
	}
}
