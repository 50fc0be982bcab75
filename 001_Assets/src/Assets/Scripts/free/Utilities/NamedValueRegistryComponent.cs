/*
 * Lets a GameObject act as a named-value registry by forwarding every interface call to a
 * CDNamedValueRegistry it owns. The members are explicit implementations, so callers reach them
 * only through an ICDNamedValueRegistry reference.
 */
using UnityEngine;

public class NamedValueRegistryComponent : MonoBehaviour, ICDNamedValueRegistry
{
	private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

	// EXTERNAL INTERFACE
	void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in) { m_named_values.register_value(name, value_in); }
	CDNamedValue ICDNamedValueRegistry.get_named_value(string name) { return m_named_values.get_named_value(name); }
	T ICDNamedValueRegistry.get_named_value<T>(string name) { return m_named_values.get_named_value<T>(name); }
	void ICDNamedValueRegistry.output_debug_info() { m_named_values.output_debug_info(); }
}
