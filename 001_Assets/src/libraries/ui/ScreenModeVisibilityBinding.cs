/*
 * Shows the object tree only while the active screen matches m_screen_mode, by toggling its
 * panels, renderers and colliders rather than deactivating it.
 */
using UnityEngine;

public class ScreenModeVisibilityBinding : MonoBehaviour
{
	[SerializeField] private ScreenType m_screen_mode;

	private void Awake()
	{
		// The visibility is left unchanged until the first screen change event after Awake.
		Menus.on_after_screen_change_event += on_screen_change_listener;
	}

	private void OnDestroy()
	{
		Menus.on_after_screen_change_event -= on_screen_change_listener;
	}

	void on_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
	{
		set_visible(new_screen == m_screen_mode);
	}

	private void set_visible(bool is_visible)
	{
		set_visible(gameObject, is_visible);
	}

	/// <summary>
	/// Recurses through every descendant, so nested UI is hidden with the root. GameObjects stay
	/// active, so their scripts keep running.
	/// </summary>
	private void set_visible(GameObject game_object, bool is_visible) 
	{
		set_renderer_visible(game_object, is_visible);

		for (int i = 0; i < game_object.transform.childCount; ++i)
		{
			set_visible(game_object.transform.GetChild(i).gameObject, is_visible);
		}
	}

	private static void set_renderer_visible(GameObject game_object, bool is_visible) 
	{
		foreach (UIPanel ui_panel in game_object.GetComponents<UIPanel>())
		{
			ui_panel.enabled = is_visible;
		}
		foreach (Renderer renderer in game_object.GetComponents<Renderer>())
		{
			renderer.enabled = is_visible;
		}
		// Colliders are disabled as well, so hidden elements stop receiving clicks and raycasts.
		foreach (Collider collider in game_object.GetComponents<Collider>())
		{
			collider.enabled = is_visible;
		}
	}
}
