/*
 * Stores named values in separate serialized lists for ints, bools, floats, strings and
 * GameObjects, plus a runtime list of generic NamedValueBase entries, each found by a linear scan
 * on Name. A root registry is created lazily on its own GameObject that survives scene loads. A
 * scene registry flagged as root takes over on Awake after copying the current root's values into
 * itself. Each set_* call updates the first entry with a matching name or appends a new one. Each
 * get_* call returns a type default when no name matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class NamedValueRegistry : MonoBehaviour
{
	#region Root Registry
	private const string ROOT_REGISTRY_NAME = "RootNamedValueRegistry";

	private static NamedValueRegistry s_root = null;

	public static NamedValueRegistry Root
	{
		get
		{
			// AddComponent runs Awake before m_is_root_registry is set, so the new component's
			// Awake does nothing and s_root is assigned here instead.
			if (s_root == null)
			{
				GameObject new_root = new GameObject(ROOT_REGISTRY_NAME);
				if (new_root != null)
				{
					s_root = new_root.AddComponent<NamedValueRegistry>();
					s_root.m_is_root_registry = true;
					DontDestroyOnLoad(s_root.gameObject);
				}
			}

			return s_root;
		}
	}
	#endregion // Root Registry

	[SerializeField] private bool m_is_root_registry = false;

	[SerializeField] private List<NamedValueInt> m_int_values = new List<NamedValueInt>();

	[SerializeField] private List<NamedValueBool> m_bool_values = new List<NamedValueBool>();

	[SerializeField] private List<NamedValueFloat> m_float_values = new List<NamedValueFloat>();

	[SerializeField] private List<NamedValueString> m_string_values = new List<NamedValueString>();

	[SerializeField] private List<NamedValueObject> m_object_values = new List<NamedValueObject>();

	/// <summary>
	/// This list has no SerializeField, so it holds only what was added at runtime.
	/// </summary>
	private List<NamedValueBase> m_named_values = new List<NamedValueBase>();

	public void Awake()
	{
		// The first root-flagged registry simply becomes the root. A later one absorbs the old
		// root's values and then replaces it. The old root object is not destroyed here.
		if (m_is_root_registry)
		{
			if (s_root == null)
			{
				s_root = this;
			}
			else if (s_root != this)
			{
				// Values are copied into this registry's own entries, and updating an existing
				// entry fires its change event. Handlers attached to the old root's entries stay
				// with those old objects.
				foreach (NamedValueInt source_int in s_root.m_int_values)
				{
					set_int(source_int.Name, source_int.Value);
				}

				foreach (NamedValueBool source_bool in s_root.m_bool_values)
				{
					set_bool(source_bool.Name, source_bool.Value);
				}

				foreach (NamedValueFloat source_float in s_root.m_float_values)
				{
					set_float(source_float.Name, source_float.Value);
				}

				foreach (NamedValueString source_string in s_root.m_string_values)
				{
					set_string(source_string.Name, source_string.Value);
				}

				foreach (NamedValueObject source_object in s_root.m_object_values)
				{
					set_object(source_object.Name, source_object.Value);
				}

                // Unlike the typed lists, generic entries are moved by reference, so both
                // registries end up holding the same instances.
                foreach (NamedValueBase source_named_value in s_root.m_named_values)
                {
                    set_named_value(source_named_value);
                }

				s_root = this;
			}
		}
	}

	public int get_int(string name)
    {
		for (int i = 0; i < m_int_values.Count; ++i)
		{
			if (m_int_values[i].Name.Equals(name))
			{
				return m_int_values[i].Value;
			}
		}

		// A missing name and a stored 0 look the same to the caller.
		return 0;
    }

	/// <summary>
	/// Returns the entry so callers can subscribe to it. Example: set_int("score", 5) twice leaves
	/// one entry, and the second call fires no event because the value is unchanged.
	/// </summary>
	public NamedValueInt set_int(string name, int value_in = 0)
    {
		for (int i = 0; i < m_int_values.Count; ++i)
		{
			if (m_int_values[i].Name.Equals(name))
			{
				m_int_values[i].Value = value_in;
				return m_int_values[i];
			}
		}

		m_int_values.Add(new NamedValueInt(name, value_in));
		return m_int_values.last();
	}

	public bool get_bool(string name)
    {
		for (int i = 0; i < m_bool_values.Count; ++i)
		{
			if (m_bool_values[i].Name.Equals(name))
			{
				return m_bool_values[i].Value;
			}
		}

		return false;
    }

	public NamedValueBool set_bool(string name, bool value_in = false)
    {
		for (int i = 0; i < m_bool_values.Count; ++i)
		{
			if (m_bool_values[i].Name.Equals(name))
			{
				m_bool_values[i].Value = value_in;
				return m_bool_values[i];
			}
		}

		m_bool_values.Add(new NamedValueBool(name, value_in));
		return m_bool_values.last();
    }

	public float get_float(string name)
    {
		for (int i = 0; i < m_float_values.Count; ++i)
		{
			if (m_float_values[i].Name.Equals(name))
			{
				return m_float_values[i].Value;
			}
		}

		return 0.0f;
    }

	public NamedValueFloat set_float(string name, float value_in = 0.0f)
    {
		for (int i = 0; i < m_float_values.Count; ++i)
		{
			if (m_float_values[i].Name.Equals(name))
			{
				m_float_values[i].Value = value_in;
				return m_float_values[i];
			}
		}

		m_float_values.Add(new NamedValueFloat(name, value_in));
		return m_float_values.last();
	}

	public string get_string(string name)
    {
		for (int i = 0; i < m_string_values.Count; ++i)
		{
			if (m_string_values[i].Name.Equals(name))
			{
				return m_string_values[i].Value;
			}
		}

		// A missing name yields an empty string, but a stored null is returned as null.
		return string.Empty;
    }

	public NamedValueString set_string(string name, string value_in = "")
    {
		for (int i = 0; i < m_string_values.Count; ++i)
		{
			if (m_string_values[i].Name.Equals(name))
			{
				m_string_values[i].Value = value_in;
				return m_string_values[i];
			}
		}

		m_string_values.Add(new NamedValueString(name, value_in));
		return m_string_values.last();
	}

	public GameObject get_object(string name)
    {
		for (int i = 0; i < m_object_values.Count; ++i)
		{
			if (m_object_values[i].Name.Equals(name))
			{
				return m_object_values[i].Value;
			}
		}

		return null;
    }

	public NamedValueObject set_object(string name, GameObject value_in = null)
    {
		for (int i = 0; i < m_object_values.Count; ++i)
		{
			if (m_object_values[i].Name.Equals(name))
			{
				m_object_values[i].Value = value_in;
				return m_object_values[i];
			}
		}

		m_object_values.Add(new NamedValueObject(name, value_in));
		return m_object_values.last();
	}

	/// <summary>
	/// The whole instance in the slot is replaced, not just its value, so handlers on the previous
	/// instance are not carried over.
	/// </summary>
	public NamedValueBase set_named_value(NamedValueBase value_in)
    {
		for (int i = 0; i < m_named_values.Count; ++i)
		{
			if (m_named_values[i].Name.Equals(value_in.Name))
			{
				m_named_values[i] = value_in;
				return m_named_values[i];
			}
		}

		m_named_values.Add(value_in);
		return m_named_values.last();
    }

	public NamedValue<T> set_named_value<T>(string name) where T : System.IComparable
	{
		// A fresh entry holding default(T) is always stored, so calling this for an existing name
		// replaces that entry and resets its value.
		return (NamedValue<T>)set_named_value(new NamedValue<T>(name, default(T)));
	}

	/// <summary>
	/// If the same name exists in several lists, the first match in this order wins: generic
	/// entries, then ints, bools, floats, strings and objects.
	/// </summary>
	public NamedValueBase get_named_value(string name)
    {
		for (int i = 0; i < m_named_values.Count; ++i)
		{
			if (m_named_values[i].Name.Equals(name))
			{
				return m_named_values[i];
			}
		}

		for (int i = 0; i < m_int_values.Count; ++i)
		{
			if (m_int_values[i].Name.Equals(name))
			{
				return m_int_values[i];
			}
		}

		for (int i = 0; i < m_bool_values.Count; ++i)
		{
			if (m_bool_values[i].Name.Equals(name))
			{
				return m_bool_values[i];
			}
		}

		for (int i = 0; i < m_float_values.Count; ++i)
		{
			if (m_float_values[i].Name.Equals(name))
			{
				return m_float_values[i];
			}
		}

		for (int i = 0; i < m_string_values.Count; ++i)
		{
			if (m_string_values[i].Name.Equals(name))
			{
				return m_string_values[i];
			}
		}

		for (int i = 0; i < m_object_values.Count; ++i)
		{
			if (m_object_values[i].Name.Equals(name))
			{
				return m_object_values[i];
			}
		}

		return null;
    }

	/// <summary>
	/// The typed-list classes derive from NamedValueBase rather than NamedValue&lt;T&gt;, so only
	/// entries stored through set_named_value can match. A missing name or a different T gives
	/// default(T).
	/// </summary>
	public T get_named_value<T>(string name) where T : System.IComparable
	{
		NamedValueBase value = get_named_value(name);
		if (value != null)
		{
			NamedValue<T> typed_value = value as NamedValue<T>;
			if (typed_value != null)
			{
				return typed_value.Value;
			}
		}

		return default(T);
	}
}
