/*
 * Shows or hides a GameObject subtree from the inherited bool binding by toggling widgets,
 * renderers and colliders, leaving the objects themselves active.
 */
using UnityEngine; 

public class CDValueVisibilityBinding : CDValueBoolBinding 
{
	/// <summary>
	/// Recurses through all children; a child carrying its own visibility binding uses its own
	/// computed state, and that state then applies to the child's whole subtree instead of the
	/// parent's.
	/// </summary>
	protected override void trigger_binding(GameObject game_object, bool is_visible)
	{
		apply_visibility(game_object, is_visible);
		for (int i = 0; i < game_object.transform.childCount; ++i)
		{
			GameObject child_game_object = game_object.transform.GetChild(i).gameObject;
			CDValueVisibilityBinding cd_value_visibility = child_game_object.GetComponent<CDValueVisibilityBinding>();
			if (cd_value_visibility == null)
			{
				trigger_binding(child_game_object, is_visible);
			}
			else
			{
				trigger_binding(child_game_object, cd_value_visibility.calc_parameter_state());
			}
		}
	}

	/// <summary>
	/// Touches only components on this one object; children are handled by the recursion in
	/// trigger_binding.
	/// </summary>
	private void apply_visibility(GameObject game_object, bool is_visible)
	{
		UIWidget[] ui_widgets = game_object.GetComponents<UIWidget>();
		foreach (UIWidget widget in ui_widgets)
		{
			widget.enabled = is_visible;
		}

		Renderer[] renderers = game_object.GetComponents<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			renderer.enabled = is_visible;
		}

		Collider[] colliders = game_object.GetComponents<Collider>();
		foreach (Collider collider in colliders)
		{
			collider.enabled = is_visible;
		}
	}
}
