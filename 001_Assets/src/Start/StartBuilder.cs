// Helpers of the start: what Unity's scene and prefab loader does. A scene or prefab is built as a template (an asset:
// no messages while it is put together), its private [SerializeField] values set by name, its art and sound fields
// given blank placeholders; a scene is then loaded as a live copy of its template (Instantiate gives Unity's
// serialization round trip: null arrays, lists, strings and [Serializable] values come out empty), and a prefab is
// registered under its Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class StartBuilder
{
	private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private const float BLANK_SOUND_SECONDS = 0.5f;
	private const float BLANK_ANIMATION_SECONDS = 0.5f;
	private const int BLANK_TEXTURE_SIZE = 4;

	// sets a serialized field (public, or private with [SerializeField], here or in a base class) as the loader would
	public static void set_field(object target, string field_name, object value)
	{
		field_of(target, field_name).SetValue(target, value);
	}

	// sets pairs of (field name, value); returns the target
	public static T set_fields<T>(T target, params object[] names_and_values)
	{
		for (int i = 0; i < names_and_values.Length; i += 2)
		{
			set_field(target, (string)names_and_values[i], names_and_values[i + 1]);
		}
		return target;
	}

	// whether the target's class has that serialized field
	public static bool has_field(object target, string field_name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			if (type.GetField(field_name, FIELD_FLAGS) != null)
			{
				return true;
			}
		}
		return false;
	}

	public static object get_field(object target, string field_name)
	{
		return field_of(target, field_name).GetValue(target);
	}

	private static FieldInfo field_of(object target, string field_name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(field_name, FIELD_FLAGS);
			if (field != null)
			{
				return field;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field_name);
	}

	// a template root (of a scene or a prefab), with the given components
	public static GameObject template(string name, params Type[] components)
	{
		GameObject go = GameObject.new_asset(name);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	// a child object under parent, on the parent's layer, with the given components
	public static GameObject child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = GameObject.new_asset(name, parent.transform);
		go.layer = parent.layer;
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	// a child with one component, returned
	public static T child<T>(GameObject parent, string name) where T : Component
	{
		return child(parent, name, typeof(T)).GetComponent<T>();
	}

	// loads a scene template: its live copy (Awake and OnEnable run, as on a scene load)
	public static GameObject load(GameObject template)
	{
		blank_media(template);
		GameObject live = UnityEngine.Object.Instantiate(template);
		live.name = template.name;
		return live;
	}

	// registers a prefab template under its Resources path
	public static GameObject register(string path, GameObject template)
	{
		blank_media(template);
		Resources.register(path, template);
		return template;
	}

	// a new value of a [Serializable] type (also a private nested one: Owner+Nested), with pairs of (field name, value)
	public static object value(Type type, params object[] names_and_values)
	{
		// a type without a parameterless constructor is made as Unity's deserializer makes it: uninitialised, then filled
		object created = type.GetConstructor(FIELD_FLAGS & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
			? System.Activator.CreateInstance(type, true)
			: System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
		return set_fields(created, names_and_values);
	}

	// fills an array or List<T> field with the given elements (converted to the field's element type)
	public static void set_list(object target, string field_name, params object[] elements)
	{
		FieldInfo field = field_of(target, field_name);
		Type element_type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
		Array array = Array.CreateInstance(element_type, elements.Length);
		for (int i = 0; i < elements.Length; i++)
		{
			array.SetValue(elements[i], i);
		}
		if (field.FieldType.IsArray)
		{
			field.SetValue(target, array);
		}
		else
		{
			IList list = (IList)System.Activator.CreateInstance(field.FieldType);
			foreach (object element in array)
			{
				list.Add(element);
			}
			field.SetValue(target, list);
		}
	}

	// the element type of an array or List<T> field (for private nested element types)
	public static Type element_type(Type owner, string field_name)
	{
		for (Type type = owner; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(field_name, FIELD_FLAGS);
			if (field != null)
			{
				return field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
			}
		}
		throw new MissingFieldException(owner.Name, field_name);
	}

	// the ResourceID of a Resources path: ids are handed out in order and kept in the ResourceRecords asset
	public static ResourceID resource_id(string path)
	{
		int id;
		if (!s_record_ids.TryGetValue(path, out id))
		{
			id = FIRST_RECORD_ID + s_record_ids.Count;
			s_record_ids[path] = id;
			IList records = (IList)get_field(s_records, "m_resources");
			records.Add(System.Activator.CreateInstance(records.GetType().GetGenericArguments()[0], id, path, ""));
			((Dictionary<int, string>)get_field(s_records, "m_resource_dictionary"))[id] = path;
		}
		return (ResourceID)value(typeof(ResourceID), "m_id", id);
	}

	private const int FIRST_RECORD_ID = 1;
	private static readonly Dictionary<string, int> s_record_ids = new Dictionary<string, int>();
	private static ResourceRecords s_records;

	// registers the (empty) ResourceRecords asset that resource_id fills
	public static void register_records()
	{
		s_records = ScriptableObject.CreateInstance<ResourceRecords>();
		set_field(s_records, "m_resources", System.Activator.CreateInstance(field_of(s_records, "m_resources").FieldType));
		s_record_ids.Clear();
		Resources.register("ResourceRecords", s_records);
	}

	// art and sound: every empty sound, animation clip or texture field of the tree's components gets a blank
	// placeholder named after the field
	private static void blank_media(GameObject root)
	{
		foreach (MonoBehaviour component in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(FIELD_FLAGS))
				{
					if (field.IsStatic || field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}
					if (field.FieldType == typeof(AudioClip))
					{
						field.SetValue(component, AudioClip.create_blank(field.Name, BLANK_SOUND_SECONDS));
					}
					else if (field.FieldType == typeof(AnimationClip))
					{
						field.SetValue(component, AnimationClip.create_blank(field.Name, BLANK_ANIMATION_SECONDS));
					}
					else if (field.FieldType == typeof(Texture) || field.FieldType == typeof(Texture2D))
					{
						Texture2D texture = new Texture2D(BLANK_TEXTURE_SIZE, BLANK_TEXTURE_SIZE);
						texture.name = field.Name;
						field.SetValue(component, texture);
					}
				}
			}
		}
	}
}
