/*
 * Keeps one PlayerResource per type, gathered from this object's children, and routes every query
 * and change by type. init must run before use: it fills the dictionary, with a later child of the
 * same type replacing an earlier one, and then initializes each registered resource. Unknown or
 * Invalid types read as 0, false or an empty string, and changes to them are ignored. Adds and
 * removes accept only positive amounts and apply the sign here. A removal happens only when the
 * full amount is available.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerResourceManager : MonoBehaviourSingleton<PlayerResourceManager>
{
	private Dictionary<PlayerResourceType, PlayerResource> m_player_resouces = new Dictionary<PlayerResourceType, PlayerResource>();
	
	public void init()
	{
		foreach (PlayerResource resource in this.GetComponentsInChildren<PlayerResource>())
		{
			// Indexer assignment is used instead of Add, so a duplicate type overwrites the
			// earlier entry instead of throwing.
			m_player_resouces[resource.PlayerResourceType] = resource;
		}
		foreach (KeyValuePair<PlayerResourceType, PlayerResource> entry in m_player_resouces)
		{
			entry.Value.init();
		}
	}

	/////////////////////////
	// MEMBER FUNCS & VARS //
	/////////////////////////
	
	public int get_amount(PlayerResourceType resource_type)
	{
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return 0;
		}
		return resource.Amount;
	}
	
	public bool has_amount(PlayerResourceChangeData data)
	{
		if (data == null)
		{
			return false;
		}
		return has_amount(data.PlayerResourceType, data.Amount);
	}

	public bool has_amount(PlayerResourceType resource_type, int quantity = 1)
	{
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return false;
		}
		return resource.has_amount(quantity);
	}

	public void add_amount(PlayerResourceChangeData data)
	{
		if (data == null)
		{
			return;
		}
		add_amount(data.PlayerResourceType, data.Amount);
	}

	public void add_amount(PlayerResourceType resource_type, int delta)
	{
		if (delta == 0)
		{
			return;
		}
		if (delta < 0)
		{
			// Negative deltas are not allowed
			return;
		}

		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return;
		}
		resource.change_amount(delta);
	}
	
	public bool remove_amount(PlayerResourceChangeData data)
	{
		if (data == null)
		{
			return false;
		}
		return remove_amount(data.PlayerResourceType, data.Amount);
	}

	public bool remove_amount(PlayerResourceType resource_type, int delta)
	{
		if (delta == 0)
		{
			return false;
		}
		if (delta < 0)
		{
			// Negative deltas are not allowed
			return false;
		}
		
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return false;
		}
		// All or nothing: with 3 held, removing 5 changes nothing and returns false, while
		// removing 3 leaves 0 and returns true.
		if (resource.has_amount(delta))
		{
			resource.change_amount(-delta);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public string get_name_singular(PlayerResourceType resource_type)
	{
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return string.Empty;
		}
		return resource.NameSingular;
	}
	
	public string get_name_plural(PlayerResourceType resource_type)
	{
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return string.Empty;
		}
		return resource.NamePlural;
	}
	
	public string get_name(PlayerResourceType resource_type, int delta)
	{
		PlayerResource resource = get_resource(resource_type);
		if (resource == null)
		{
			return string.Empty;
		}
		// Deltas of 1 and -1 take the singular name, 0 and 2 take the plural, and the number is
		// printed with its sign.
		return string.Format("{0} {1}", delta, Mathf.Abs(delta) == 1 ? resource.NameSingular : resource.NamePlural);
	}
	
	/////////////
	// HELPERS //
	/////////////
	
	private PlayerResource get_resource(PlayerResourceType resource_type)
	{
		PlayerResource resource = null;
		// Invalid is refused before lookup; this is the type a PlayerResourceChangeData gets when
		// nothing is saved under its key.
		if (resource_type != PlayerResourceType.Invalid)
		{
			if (m_player_resouces.TryGetValue(resource_type, out resource))
			{
				return resource;
			}
		}
		return null;
	}

	///////////////////
	// MONO BEHAVIOR //
	///////////////////
	
	private void Awake()
	{
		// Registers the singleton on Awake; init still has to be called separately.
		Instance = this;
	}
}
