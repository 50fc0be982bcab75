using UnityEngine;
using System.Collections.Generic;

/// <summary> A registry of named data-driven values (such as floats and ints) that can be bound to mecanim states or override default properties at runtime. </summary>
[System.Serializable]
public class CDNamedValueRegistry : ICDNamedValueRegistry
{
    // registry to keep lookups fast
    private Dictionary<string, CDNamedValue> m_values = new Dictionary<string, CDNamedValue>();
    public void register_value(CDNamedValue value_in)
    {
        // The value is filed under its Name as read now; renaming it later does not move the
        // entry.
        register_value(value_in.Name, value_in);
    }
    
    // register a value under the given name
    public void register_value(string name, CDNamedValue value_in)
    {
        // An existing entry with the same name is replaced, not rejected. A null name throws from
        // the dictionary.
        m_values[name] = value_in;
        debug_update_keys();    
    }
    
	public void clear_values()
	{
		m_values.Clear();
	}
	
    // get named value if possible
    public CDNamedValue get_named_value(string name)
    {
        CDNamedValue value = null;
        if (m_values.TryGetValue(name, out value))
        {
            return value;
        }

        return null;
    }

    // templated convenience function to get a value of the type that you're expecting without boilerplate
    public T get_named_value<T>(string name) where T : System.IComparable
    {
        CDNamedValue value = get_named_value(name);
        if (value != null)
        {
            // The result is default(T) when the name is missing or the value is not a
            // SmartValue<T> of exactly this T. So a missing int reads as 0, the same as a stored
            // 0.
            SmartValue<T> smart_value = value as SmartValue<T>;
            if (smart_value != null)
            {
                return smart_value.Value;
            }
        }

        return default(T);
    }

	// get a named value that MAY exist on this, or a parent in the game_object hierarchy
	public static ICDNamedValueRegistry find_registry(GameObject starting_game_object, string value_name)
	{
		// Walks from the object up through its parents. The first registry holding the name wins,
		// in component order on each object. Returns null if none is found.
		Transform game_object_transform = starting_game_object.transform;
		while(game_object_transform != null)
		{
			MonoBehaviour[] behaviours = game_object_transform.GetComponents<MonoBehaviour>();
			for(int i = 0; i < behaviours.Length; ++i)
			{
				ICDNamedValueRegistry values = behaviours[i] as ICDNamedValueRegistry;
				if(values != null && values.get_named_value(value_name) != null)
				{
					return values;
				}
			}
		
			game_object_transform = game_object_transform.parent;
		}	
		
		return null;
	}

    public void output_debug_info()
    {
        foreach (string value in m_values.Keys)
        {
        }
    }

    // DEBUG!
    private void debug_update_keys()
    {
        // The key snapshot is rebuilt on every registration so the registered names can be
        // inspected.
        int count = m_values.Keys.Count;

        m_keys = new string[count];

        int current_index = 0;
        foreach (string key in m_values.Keys)
        {
            m_keys[current_index] = key.ToString();
            ++current_index;
        }
    }
    private string[] m_keys;
}
