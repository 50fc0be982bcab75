// Engine stand-in (not Unity): Instantiate. Clones a whole GameObject tree with all its components. Script components
// (any class outside this assembly: the game's, NGUI's) get a fresh instance (its constructor and field initializers
// run) and then their SERIALIZED fields copied as Unity's serializer would: public instance fields that are not
// [NonSerialized] or readonly, and non-public ones marked [SerializeField], through the class hierarchy, whose type
// Unity can serialize (primitives, enums, strings, UnityEngine.Object references, engine structs such as Vector3 or
// Color, [Serializable] classes/structs, one-dimensional arrays and List<T> of those). Object references that point
// inside the cloned tree are remapped to the clones, others stay; [Serializable] values, arrays and lists are
// deep-copied element by element (by their declared type, as Unity does); null strings, arrays, lists and
// [Serializable] class values come out as "", empty and new instances (made without a constructor when the class has
// no parameterless one, as Unity's serializer makes them), as after a Unity round trip. Other fields keep
// what the new instance's constructor gave them. Built-in components (this assembly: Rigidbody, Renderer, Animation...)
// are copied whole (every field not marked [NonSerialized], deep, references remapped), since their native state is
// all serialized in Unity. The clone's root is named "X(Clone)"; Awake/OnEnable run on it (if it is active) after
// everything is copied and placed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Instantiate dispatches on what it is given: a GameObject or a component clones the whole
	/// owning tree, a ScriptableObject gets a new instance with its serialized fields copied, and
	/// any other object goes through clone_asset_object and gets a new instance id and a "(Clone)"
	/// name. A tree is cloned in two passes. First, clone_tree creates every GameObject, Transform
	/// and empty component and records each original-to-clone pair in one identity map. Only then
	/// does copy_component fill the fields, so any reference into the tree can be remapped.
	/// Placement, scene registration and activation follow.
	/// </summary>
	internal static class Cloner
	{
		sealed class ReferenceComparer : IEqualityComparer<object>
		{
			internal static readonly ReferenceComparer instance = new ReferenceComparer();

			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}

		enum Kind
		{
			Plain,
			ObjectRef,
			EngineValue,
			EngineClass,
			Array,
			List,
			Custom,
			EngineDeep,
		}

		sealed class FieldPlan
		{
			internal FieldInfo field;
			internal Kind kind;
		}

		const int k_max_depth = 7;
		const BindingFlags k_declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Assembly s_engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldPlan[]> s_plans = new Dictionary<Type, FieldPlan[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_all_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();
		static readonly MethodInfo s_memberwise_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool is_base_type(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(Transform);
		}

		// ---- entry point ----

		internal static Object instantiate(Object original, Transform parent, bool world_stays, bool has_pose, Vector3 position, Quaternion rotation)
		{
			if (!Object.alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			Component source_component = original as Component;
			if ((object)source_component != null)
			{
				source = source_component.m_game_object;
			}
			if ((object)source != null)
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.instance);
				GameObject clone = clone_game_object(source, parent, world_stays, has_pose, position, rotation, map);
				if ((object)source_component != null)
				{
					object component;
					return map.TryGetValue(source_component, out component) ? (Object)component : null;
				}
				return clone;
			}
			ScriptableObject scriptable = original as ScriptableObject;
			if ((object)scriptable != null)
			{
				return clone_scriptable_object(scriptable);
			}
			Object copy = original.clone_asset_object();
			copy.m_instance_id = Object.next_instance_id();
			copy.m_destroyed = false;
			copy.m_destroy_pending = false;
			copy.m_is_asset = false;
			copy.m_name = original.m_name + "(Clone)";
			return copy;
		}

		static GameObject clone_game_object(GameObject source, Transform parent, bool world_stays, bool has_pose, Vector3 position, Quaternion rotation, Dictionary<object, object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			List<GameObject> created = new List<GameObject>();
			GameObject clone = clone_tree(source, null, map, pairs, created);
			clone.m_name = source.m_name + "(Clone)";
			for (int i = 0; i < pairs.Count; i++)
			{
				copy_component(pairs[i].Key, pairs[i].Value, map);
			}

			// placement (before any message)
			Transform t = clone.m_transform;
			Transform source_transform = source.m_transform;
			if ((object)parent != null && parent.m_destroyed)
			{
				parent = null;
			}
			if (has_pose)
			{
				link(t, parent);
				t.position = position;
				t.rotation = rotation;
			}
			else if ((object)parent != null)
			{
				if (world_stays)
				{
					Vector3 world_position = source_transform.position;
					Quaternion world_rotation = source_transform.rotation;
					Vector3 world_scale = source_transform.lossyScale;
					link(t, parent);
					t.position = world_position;
					t.rotation = world_rotation;
					Vector3 parent_scale = parent.lossyScale;
					t.m_local_scale = new Vector3(divide(world_scale.x, parent_scale.x), divide(world_scale.y, parent_scale.y), divide(world_scale.z, parent_scale.z));
				}
				else
				{
					link(t, parent);
				}
			}
			else if ((object)source_transform.m_parent != null)
			{
				t.m_local_position = source_transform.position;
				t.m_local_rotation = source_transform.rotation;
				t.m_local_scale = source_transform.lossyScale;
			}

			bool into_asset = (object)parent != null && parent.m_game_object.m_is_asset;
			for (int i = 0; i < created.Count; i++)
			{
				if (into_asset)
				{
					created[i].m_is_asset = true;
				}
				else
				{
					Engine.register_scene_object(created[i]);
				}
			}
			if (into_asset)
			{
				compute_active(clone);
			}
			else
			{
				Engine.refresh_activation(clone);
			}
			return clone;
		}

		static float divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		static void link(Transform t, Transform parent)
		{
			if ((object)parent == null)
			{
				return;
			}
			t.m_parent = parent;
			parent.m_children.Add(t);
		}

		static void compute_active(GameObject go)
		{
			Transform parent = go.m_transform.m_parent;
			bool parent_active = (object)parent == null || parent.m_game_object.m_active_h;
			go.m_active_h = go.m_active_self && parent_active;
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				compute_active(children[i].m_game_object);
			}
		}

		static GameObject clone_tree(GameObject source, Transform parent_clone, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
		{
			GameObject go = new GameObject(source.m_name, false);
			go.m_is_asset = false;
			go.m_active_h = false;
			go.m_active_self = source.m_active_self;
			go.m_tag = source.m_tag;
			go.m_layer = source.m_layer;
			go.isStatic = source.isStatic;
			go.hideFlags = source.hideFlags;
			created.Add(go);
			Transform t = go.m_transform;
			Transform source_transform = source.m_transform;
			t.m_local_position = source_transform.m_local_position;
			t.m_local_rotation = source_transform.m_local_rotation;
			t.m_local_scale = source_transform.m_local_scale;
			if ((object)parent_clone != null)
			{
				t.m_parent = parent_clone;
				parent_clone.m_children.Add(t);
			}
			map[source] = go;
			map[source_transform] = t;
			List<Component> components = source.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (component.m_destroyed || component is Transform)
				{
					continue;
				}
				Component copy;
				try
				{
					copy = (Component)System.Activator.CreateInstance(component.GetType(), true);
				}
				catch (Exception e)
				{
					Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
					continue;
				}
				go.attach(copy);
				Behaviour behaviour = component as Behaviour;
				if ((object)behaviour != null)
				{
					((Behaviour)copy).m_enabled = behaviour.m_enabled;
				}
				copy.hideFlags = component.hideFlags;
				map[component] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(component, copy));
			}
			List<Transform> children = source_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				Transform child = children[i];
				if (!child.m_destroyed)
				{
					clone_tree(child.m_game_object, t, map, pairs, created);
				}
			}
			return go;
		}

		static ScriptableObject clone_scriptable_object(ScriptableObject source)
		{
			ScriptableObject copy = (ScriptableObject)System.Activator.CreateInstance(source.GetType(), true);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.instance);
			map[source] = copy;
			copy_fields(source, copy, plan(source.GetType()), map);
			copy.m_name = source.m_name + "(Clone)";
			copy.hideFlags = source.hideFlags;
			Engine.start_scriptable_object(copy);
			return copy;
		}

		static void copy_component(Component source, Component copy, Dictionary<object, object> map)
		{
			try
			{
				copy_fields(source, copy, plan(source.GetType()), map);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void copy_fields(object source, object copy, FieldPlan[] fields, Dictionary<object, object> map)
		{
			Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceComparer.instance);
			visited[source] = copy;
			for (int i = 0; i < fields.Length; i++)
			{
				FieldPlan plan = fields[i];
				object value = plan.field.GetValue(source);
				plan.field.SetValue(copy, copy_value(value, plan.field.FieldType, plan.kind, map, visited, 0));
			}
		}

		// ---- field plans ----

		/// <summary>The fields Instantiate copies for a component/ScriptableObject type (see the file's header).</summary>
		static FieldPlan[] plan(Type type)
		{
			FieldPlan[] result;
			if (s_plans.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldPlan> fields = new List<FieldPlan>();
			for (Type t = type; t != null && !is_base_type(t); t = t.BaseType)
			{
				bool engine = t.Assembly == s_engine;
				foreach (FieldInfo field in t.GetFields(k_declared))
				{
					if (field.IsNotSerialized || field.IsLiteral)
					{
						continue;
					}
					if (engine)
					{
						FieldPlan entry = new FieldPlan();
						entry.field = field;
						entry.kind = Kind.EngineDeep;
						fields.Add(entry);
					}
					else if (is_serialized_field(field))
					{
						FieldPlan entry = new FieldPlan();
						entry.field = field;
						entry.kind = kind_of(field.FieldType);
						fields.Add(entry);
					}
				}
			}
			result = fields.ToArray();
			s_plans[type] = result;
			return result;
		}

		/// <summary>The serialized fields of a [Serializable] class or struct (its hierarchy up to System.Object).</summary>
		static FieldPlan[] custom_plan(Type type)
		{
			FieldPlan[] result;
			if (s_plans.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldPlan> fields = new List<FieldPlan>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(k_declared))
				{
					if (is_serialized_field(field))
					{
						FieldPlan entry = new FieldPlan();
						entry.field = field;
						entry.kind = kind_of(field.FieldType);
						fields.Add(entry);
					}
				}
			}
			result = fields.ToArray();
			s_plans[type] = result;
			return result;
		}

		static bool is_serialized_field(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
			{
				return false;
			}
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return is_serializable_type(field.FieldType);
		}

		static bool is_list(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static bool is_serializable_type(Type t)
		{
			bool result;
			if (s_serializable.TryGetValue(t, out result))
			{
				return result;
			}
			s_serializable[t] = false;
			result = compute_serializable(t);
			s_serializable[t] = result;
			return result;
		}

		static bool compute_serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
			{
				return t != typeof(IntPtr) && t != typeof(UIntPtr);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				Type element = t.GetElementType();
				return t.GetArrayRank() == 1 && !element.IsArray && !is_list(element) && is_serializable_type(element);
			}
			if (is_list(t))
			{
				Type element = t.GetGenericArguments()[0];
				return !element.IsArray && !is_list(element) && is_serializable_type(element);
			}
			if (t.Assembly == s_engine)
			{
				return !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
			}
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			string space = t.Namespace ?? "";
			if (space == "System" || space.StartsWith("System.", StringComparison.Ordinal))
			{
				return false;
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static Kind kind_of(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
			{
				return Kind.Plain;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return Kind.ObjectRef;
			}
			if (t.IsArray)
			{
				return Kind.Array;
			}
			if (is_list(t))
			{
				return Kind.List;
			}
			if (t.Assembly == s_engine)
			{
				return t.IsValueType ? Kind.EngineValue : Kind.EngineClass;
			}
			return Kind.Custom;
		}

		// ---- values ----

		static object remap(Object value, Dictionary<object, object> map)
		{
			object clone;
			if (map != null && map.TryGetValue(value, out clone))
			{
				return clone;
			}
			return value;
		}

		static object copy_value(object value, Type declared, Kind kind, Dictionary<object, object> map, Dictionary<object, object> visited, int depth)
		{
			switch (kind)
			{
				case Kind.Plain:
					if (value == null && declared == typeof(string))
					{
						return "";
					}
					return value;
				case Kind.ObjectRef:
					return value == null ? null : remap((Object)value, map);
				case Kind.EngineValue:
					return value;
				case Kind.EngineClass:
					return deep_engine(value, map, visited);
				case Kind.Array:
				{
					Type element = declared.GetElementType();
					Array source = value as Array;
					int length = source == null ? 0 : source.Length;
					Array copy = Array.CreateInstance(element, length);
					if (length > 0)
					{
						Kind element_kind = kind_of(element);
						for (int i = 0; i < length; i++)
						{
							copy.SetValue(copy_value(source.GetValue(i), element, element_kind, map, visited, depth + 1), i);
						}
					}
					return copy;
				}
				case Kind.List:
				{
					Type element = declared.GetGenericArguments()[0];
					IList copy = (IList)System.Activator.CreateInstance(declared);
					IList source = value as IList;
					if (source != null && source.Count > 0)
					{
						Kind element_kind = kind_of(element);
						for (int i = 0; i < source.Count; i++)
						{
							copy.Add(copy_value(source[i], element, element_kind, map, visited, depth + 1));
						}
					}
					return copy;
				}
				case Kind.Custom:
				{
					if (depth >= k_max_depth)
					{
						return declared.IsValueType ? value : null;
					}
					object copy;
					try
					{
						// as Unity's serializer: the parameterless constructor, else an instance made without one
						copy = declared.IsValueType || declared.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
							? System.Activator.CreateInstance(declared, true)
							: System.Runtime.Serialization.FormatterServices.GetUninitializedObject(declared);
					}
					catch (Exception)
					{
						return declared.IsValueType ? value : null;
					}
					if (value != null)
					{
						FieldPlan[] fields = custom_plan(declared);
						for (int i = 0; i < fields.Length; i++)
						{
							FieldPlan plan = fields[i];
							plan.field.SetValue(copy, copy_value(plan.field.GetValue(value), plan.field.FieldType, plan.kind, map, visited, depth + 1));
						}
					}
					return copy;
				}
				case Kind.EngineDeep:
				default:
					return deep_engine(value, map, visited);
			}
		}

		// ---- whole copies of engine-side state ----

		static FieldInfo[] all_fields(Type type)
		{
			FieldInfo[] result;
			if (s_all_fields.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(k_declared))
				{
					Type f = field.FieldType;
					if (f.IsPrimitive || f.IsEnum || f == typeof(string) || f.IsPointer)
					{
						continue;
					}
					fields.Add(field);
				}
			}
			result = fields.ToArray();
			s_all_fields[type] = result;
			return result;
		}

		static bool shared(object value)
		{
			return value is Delegate || value is Type || value is MemberInfo || value is IEqualityComparer || value is IComparer
				|| value is System.Threading.Thread || value is System.Threading.Tasks.Task || is_generic_comparer(value.GetType());
		}

		static bool is_generic_comparer(Type t)
		{
			foreach (Type i in t.GetInterfaces())
			{
				if (i.IsGenericType)
				{
					Type definition = i.GetGenericTypeDefinition();
					if (definition == typeof(IEqualityComparer<>) || definition == typeof(IComparer<>))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>A deep copy of engine-side state: UnityEngine.Object references are remapped (not copied), delegates,
		/// types and comparers shared, everything else copied.</summary>
		static object deep_engine(object value, Dictionary<object, object> map, Dictionary<object, object> visited)
		{
			if (value == null)
			{
				return null;
			}
			Object unity_object = value as Object;
			if ((object)unity_object != null)
			{
				return remap(unity_object, map);
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || shared(value))
			{
				return value;
			}
			object done;
			if (visited.TryGetValue(value, out done))
			{
				return done;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = (Array)source.Clone();
				visited[value] = copy;
				Type element = t.GetElementType();
				if (t.GetArrayRank() == 1 && !element.IsPrimitive && !element.IsEnum && element != typeof(string))
				{
					for (int i = 0; i < source.Length; i++)
					{
						copy.SetValue(deep_engine(source.GetValue(i), map, visited), i);
					}
				}
				return copy;
			}
			object result = s_memberwise_clone.Invoke(value, null);
			visited[value] = result;
			FieldInfo[] fields = all_fields(t);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				object field_value = field.GetValue(result);
				if (field_value == null)
				{
					continue;
				}
				object copy = deep_engine(field_value, map, visited);
				if (!ReferenceEquals(copy, field_value) || field.FieldType.IsValueType)
				{
					field.SetValue(result, copy);
				}
			}
			return result;
		}

		/// <summary>For Object.clone_asset_object: deep-copies the fields declared below UnityEngine.Object into the copy.</summary>
		internal static void deep_copy_engine_fields(Object source, Object copy, Dictionary<object, object> map)
		{
			Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceComparer.instance);
			visited[source] = copy;
			for (Type t = source.GetType(); t != null && !is_base_type(t); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(k_declared))
				{
					Type f = field.FieldType;
					if (f.IsPrimitive || f.IsEnum || f == typeof(string) || f.IsPointer)
					{
						continue;
					}
					object value = field.GetValue(source);
					if (value == null)
					{
						continue;
					}
					field.SetValue(copy, deep_engine(value, map, visited));
				}
			}
		}
	}
}
