using UnityEngine;

/// <summary> Shows a string NamedValue of NamedValueRegistry.Root on its UILabel, between a prefix and a postfix (the
/// Root registry's counterpart of CDValueTextFieldBinding, missing from the files; written for the start's views of
/// the strings the game names there). </summary>
[RequireComponent(typeof(UILabel))]
public class ValueTextFieldBinding : ValueStringBinding
{
	[SerializeField] private string m_prefix;
	[SerializeField] private string m_postfix;

	protected override void trigger_binding(GameObject game_object, string new_value)
	{
		GetComponent<UILabel>().text = string.IsNullOrEmpty(new_value) ? string.Empty : m_prefix + new_value + m_postfix;
	}
}
