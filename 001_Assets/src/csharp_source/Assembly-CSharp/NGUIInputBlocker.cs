/*
 * Keeps one blocking collider in step with NGUI hover and screen changes, and turns accelerometer
 * shaking off while it blocks. The first instance to wake becomes the static instance and listens
 * for screen changes, and later ones do nothing. set_handlers must provide the ShakeSystem before
 * Update or a screen change needs it.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(Collider))]
public class NGUIInputBlocker : MonoBehaviour 
{
	/// <summary>
	/// Layer number treated as NGUI UI when checking the hovered object.
	/// </summary>
	private const int NGUI_LAYER = 9;

	private static NGUIInputBlocker s_instance = null;
	private Collider m_collider;
	private static ShakeSystem s_shake_system;
	
	public static void set_handlers(ShakeSystem shake_system)
	{
		s_shake_system = shake_system;
	}
	
	// Use this for initialization
	void Awake () 
	{
		if (s_instance == null)
		{
			s_instance = this;
			m_collider = GetComponent<Collider>();

			Menus.on_before_screen_change_event += on_before_screen_change_listener;
		}
	}
	
	void OnDestroy()
	{
		if (s_instance == this)
		{
			Menus.on_before_screen_change_event -= on_before_screen_change_listener;
			s_instance = null;
		}
	}
	
	/// <summary>
	/// Enables the collider while the hovered object is on the NGUI layer and disables it
	/// otherwise; it acts only when that state changes, so the shake flag is set once per change.
	/// </summary>
	void Update()
	{
		if (m_collider != null)
		{
			bool has_object_got_focus = UICamera.hoveredObject && (UICamera.hoveredObject.layer == NGUI_LAYER);

			if (has_object_got_focus != m_collider.enabled)
			{
				m_collider.enabled = has_object_got_focus;
				if (has_object_got_focus == true)
				{
					s_shake_system.ShakeViaAccelerometerEnabled = false;
				}
				else
				{
					s_shake_system.ShakeViaAccelerometerEnabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Main, Welcome, Prize, Puzzle and Settings clear the blocker and the hover and re-enable
	/// shaking; any other screen enables the collider without touching shaking.
	/// </summary>
	private void on_before_screen_change_listener(ScreenType screen_before_change, ScreenType screen_after_change, bool is_forced_transition)
	{
		if ( (screen_after_change == ScreenType.Main) || 
		     (screen_after_change == ScreenType.Welcome) || 
		     (screen_after_change == ScreenType.Prize) ||
		     (screen_after_change == ScreenType.Puzzle) ||
		     (screen_after_change == ScreenType.Settings)
		)
		{
			m_collider.enabled = false;
			UICamera.hoveredObject = null;
			s_shake_system.ShakeViaAccelerometerEnabled = true;
		}
		else
		{
			m_collider.enabled = true;
		}
	}
	
	/// <summary>
	/// Static entry point that does nothing when there is no instance or the collider already has
	/// the requested state.
	/// </summary>
	public static void set_ngui_blocker_status(bool is_enabled)
	{
		if ((s_instance != null) && (is_enabled != s_instance.m_collider.enabled))
		{
			s_instance.m_collider.enabled = is_enabled;

			if (is_enabled == false)
			{
				UICamera.hoveredObject = null;
				s_shake_system.ShakeViaAccelerometerEnabled = true;
			}
		}
	}
}
