/*
 * Controls a slot lever: show and hide toggle the tween controller objects and the visibility
 * flag, while the animation methods scrub the pull clip, rewind it or play the return clip.
 */
using UnityEngine;

public class Lever : MonoBehaviour
{	
	// raised when the lever tween completes, with whether the lever is showing
	public event System.Action<bool> on_lever_visible_event;

	// store a reference to the lever button object
	[SerializeField] public GameObject m_lever_button;
	[SerializeField] public Animation m_lever_animation;

	[SerializeField] private GameObject[] m_tween_controllers;

	const string LEVER_PULL_ANIMATION = "Slots_LeverPull";
	const string LEVER_RETURN_ANIMATION = "LeverReturn";
	const string LEVER_IDLE_ANIMATION = "LeverIdle";


	bool m_showing_lever;

	public bool IsVisible
	{
		get
		{
			return m_showing_lever;
		}
	}

	public void enable_lever()
	{
		m_lever_animation.Play(LEVER_IDLE_ANIMATION);
	}

	public void show_lever()
	{
		m_showing_lever = true;
		for(int i = 0; i < m_tween_controllers.Length; i++)
		{
			m_tween_controllers[i].SetActive(true);
		}
	}

	public void hide_lever()
	{
		m_showing_lever = false;
		for(int i = 0; i < m_tween_controllers.Length; i++)
		{
			m_tween_controllers[i].SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the idle loop only when the lever is shown, then tells listeners the current
	/// visibility.
	/// </summary>
	private void lever_tween_complete()
	{
		if(m_showing_lever)
		{
			enable_lever();
		}
		if(on_lever_visible_event != null)
		{
			on_lever_visible_event(m_showing_lever);
		}
	}

	/// <summary>
	/// Holds each pull state at the given fraction with speed 0, so 0.5 freezes it halfway; zero or
	/// below changes nothing.
	/// </summary>
	public void set_lever_rotation(float anim_percent)
	{
		if (anim_percent > 0)
		{
			foreach (AnimationState anim_state in m_lever_animation)
			{
				if (anim_state.name.Contains(LEVER_PULL_ANIMATION))
				{
					anim_state.normalizedTime = anim_percent;
					anim_state.speed = 0.0f;
				}
			}
			m_lever_animation.Play(LEVER_PULL_ANIMATION);
		}
	}

	public void reset_lever_animation(bool initiated_spin)
	{
		
		if (initiated_spin)
		{
			m_lever_animation.Play(LEVER_RETURN_ANIMATION);
			hide_lever();
		}
		else
		{
			// Rewinding at speed -1 from the current time takes that long, so idle restarts after
			// anim_time; at 0.4 s, it restarts after 0.4 s.
			float anim_time = 0;
			foreach(AnimationState anim_state in m_lever_animation)
			{
				if(anim_state.name.Contains(LEVER_PULL_ANIMATION))
				{
					anim_state.speed = -1;
					anim_time = anim_state.time;
				}
			}
			m_lever_animation.Play(LEVER_PULL_ANIMATION);
			Invoke("enable_lever", anim_time);	
		}

	}

}
