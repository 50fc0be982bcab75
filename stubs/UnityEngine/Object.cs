// Engine stand-in (not Unity): UnityEngine.Object, the base of every engine object, with Unity's "fake null"
// semantics (a destroyed object compares equal to null), Destroy at the end of the frame, Instantiate (see Cloner.cs),
// DontDestroyOnLoad and FindObject(s)OfType. Host-facing extras (snake_case): is_asset, find_all<T>(bool).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_next_instance_id = 1;

		internal string m_name;
		internal int m_instance_id;
		internal bool m_destroyed;
		internal bool m_destroy_pending;
		internal bool m_is_asset;

		public Object()
		{
			m_instance_id = s_next_instance_id++;
		}

		internal static int next_instance_id()
		{
			return s_next_instance_id++;
		}

		public string name
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null)
				{
					return (object)component.m_game_object != null ? component.m_game_object.m_name : m_name;
				}
				return m_name;
			}
			set
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.m_game_object != null)
				{
					component.m_game_object.m_name = value;
					return;
				}
				m_name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		/// <summary>Host-facing: true for assets (prefab templates, registered resources): they live outside the scene.</summary>
		public bool is_asset
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.m_game_object != null)
				{
					return component.m_game_object.m_is_asset;
				}
				return m_is_asset;
			}
		}

		public int GetInstanceID()
		{
			return m_instance_id;
		}

		public override int GetHashCode()
		{
			return m_instance_id;
		}

		public override bool Equals(object other)
		{
			Object other_object = other as Object;
			if ((object)other_object == null && other != null)
			{
				return false;
			}
			return compare(this, other_object);
		}

		public override string ToString()
		{
			if (m_destroyed)
			{
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool alive(Object o)
		{
			return (object)o != null && !o.m_destroyed;
		}

		static bool compare(Object a, Object b)
		{
			bool a_null = (object)a == null;
			bool b_null = (object)b == null;
			if (a_null && b_null)
			{
				return true;
			}
			if (b_null)
			{
				return a.m_destroyed;
			}
			if (a_null)
			{
				return b.m_destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return compare(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !compare(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.m_destroyed;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!alive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (obj.is_asset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			Engine.queue_destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!alive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
				return;
			}
			if (obj.is_asset && !allowDestroyingAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			Engine.destroy_now(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (!alive(target))
			{
				return;
			}
			GameObject go = target as GameObject;
			if ((object)go == null)
			{
				Component component = target as Component;
				if ((object)component != null)
				{
					go = component.m_game_object;
				}
			}
			if ((object)go == null)
			{
				return;
			}
			// Unity keeps the whole root alive (the flag lives on the root object).
			go.transform.root.m_game_object.m_dont_destroy_on_load = true;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.instantiate(original, null, true, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.instantiate(original, null, true, true, position, rotation);
		}

		/// <summary>Overridable copy used by Instantiate for objects that are neither GameObjects, components nor ScriptableObjects
		/// (materials, textures, meshes...): a copy of every field, collections and plain objects deep-copied.</summary>
		internal virtual Object clone_asset_object()
		{
			Object copy = (Object)MemberwiseClone();
			Cloner.deep_copy_engine_fields(this, copy, null);
			return copy;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object found = null;
			Engine.find_objects(type, false, (o) => { found = o; return false; });
			return found;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			Engine.find_objects(type, false, (o) => { result.Add(o); return true; });
			return result.ToArray();
		}

		/// <summary>Host-facing: every live scene component (or GameObject, or ScriptableObject) assignable to T, in creation
		/// order; with include_inactive, also those on inactive objects. Assets are never included.</summary>
		public static List<T> find_all<T>(bool include_inactive) where T : class
		{
			List<T> result = new List<T>();
			Engine.find_objects(typeof(T), include_inactive, (o) => { result.Add(o as T); return true; });
			return result;
		}
	}

	[Flags]
	public enum HideFlags
	{
	}
}
