/*
 * Chooses one ResourceLoader from a serialized list by an integer read from an AB variable. The
 * choice is made lazily on the first Loader read and falls back to index 0 when the value is out
 * of range. Every instance registers in a static list so the debug method can switch loaders by
 * variable id at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class LeanplumResourceSelector : MonoBehaviour
{
	private const int ON_FAIL_INDEX = 0;
	
	[SerializeField] private ResourceLoader[] m_resource_loader_list;
	[SerializeField] private string m_leanplum_index_var_id;
	
	private int? m_index = null;

	public ResourceLoader Loader
	{
		get
		{
			if (!m_index.HasValue)
			{
				// With an empty list nothing is cached, and null is returned on every read.
				if (m_resource_loader_list.Length == 0)
				{
					// don't break
					return null;
				}
				m_index = ABVariables.get_int(m_leanplum_index_var_id, ON_FAIL_INDEX);
				
				if (!m_resource_loader_list.is_index_valid(m_index.Value))
				{
					m_index = ON_FAIL_INDEX;
				}
			}
			
			return m_resource_loader_list[m_index.Value];
		}
	}

	public int Index
	{
		get
		{
			// m_index holds a value only after Loader has picked one, so reading Index first
			// throws.
			return m_index.Value;
		}
	}
	
	// This should really ONLY be used for testing within the Unity Editor.
	// it allows us to switch the variant of the resource at any time.
	private static List<LeanplumResourceSelector> s_all_selectors = new List<LeanplumResourceSelector>();
	
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public static void debug_set_index_in_scene(string leanplum_id, int index)
	{
		foreach (LeanplumResourceSelector instance in s_all_selectors)
		{
			if (instance.m_leanplum_index_var_id == leanplum_id)
			{
				if((instance.Loader.CachedResource) != null)
				{
					instance.Loader.unload();
					instance.m_index = index;
					instance.Loader.load();
				}
				else
				{
					instance.m_index = index;
				}
			}
		}
	}
	
	private void OnDestroy()
	{
		s_all_selectors.Remove(this);
	}

	private void Awake()
	{
		s_all_selectors.Add(this);
	}

}
