/*
 * Reads an item threshold from ABVariables by the configured id and binds IsActive to a registry
 * bool; init must run first, as IsActive dereferences m_is_active.
 */
using UnityEngine;
using System;

[Serializable]
public class JackpotSlotWinUX 
{
	[SerializeField] string m_leanplum_id;
	[SerializeField] string m_is_active_named_value;
	
	int m_item_threshold;
	NamedValueBool m_is_active;

	public JackpotSlotWinUX() { }

	public int ItemThreshold { get { return m_item_threshold; } }
	public bool IsActive {  get { return m_is_active.Value; } set { m_is_active.Value = value; } }

	public void init() 
	{
		m_item_threshold = ABVariables.get_int(m_leanplum_id);
		m_is_active = NamedValueRegistry.Root.set_bool(m_is_active_named_value, false);
	}
}
