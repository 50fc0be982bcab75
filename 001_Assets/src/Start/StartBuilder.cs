// Helpers of the start: what Unity's scene and prefab loader does with the serialized fields of a component.
using System;
using System.Reflection;
using UnityEngine;

public static class StartBuilder
{
	private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// sets a serialized field (public, or private with [SerializeField], here or in a base class) as the loader would
	public static void set_field(object target, string field_name, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(field_name, FIELD_FLAGS | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				field.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field_name);
	}
}
