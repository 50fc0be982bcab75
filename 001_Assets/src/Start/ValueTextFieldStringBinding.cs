// Part of the start (the views it builds): shows a string NamedValue of NamedValueRegistry.Root as its UILabel's text,
// the string counterpart of ValueTextFieldNumberBinding (the files have no label binding of a string value; the
// shop's prices are such values).
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ValueTextFieldStringBinding : ValueStringBinding
{
	protected override void trigger_binding(GameObject game_object, string new_value)
	{
		GetComponent<UILabel>().text = new_value;
	}
}
