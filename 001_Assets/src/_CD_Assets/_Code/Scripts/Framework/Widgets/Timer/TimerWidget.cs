/*
 * Shows a Timer's remaining time as "mm:ss" on a UILabel or TextMesh on the same object, taking
 * the Timer from its dialog parameters. One static, one-second repeating timer refreshes the text
 * of every subscribed widget. It advances only in Update while the widget is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimerWidget : MonoBehaviour, IDialogCallbacks
{
	private const float TEXT_UPDATE_INTERVAL = 1.0f;
	/// <summary>
	/// Static, so every widget shares this timer and its listener list.
	/// </summary>
	private static Timer s_text_update_heartbeat_timer = new Timer();
	[SerializeField] private DialogParamType m_parameter	= DialogParamType.PuzzleBoardSpawnTimer;

	#region Private members
	private UILabel m_cached_ui_label								= null;
	private TextMesh m_cached_text_mesh								= null;
	private Timer m_timer											= null;
	private bool m_visible											= false;
	#endregion

	void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
	{
		object param_value = null;
		// Anything other than a Timer under m_parameter leaves the current timer unchanged.
		if(param_list.TryGetValue(m_parameter, out param_value) && (param_value is Timer))
		{
			set_timer(param_value as Timer);
		}
		else
		{
		}
	}

	/// <summary>
	/// Reinitializing the heartbeat clears its expiration listeners, so set_timer subscriptions
	/// survive only if they are made after this call.
	/// </summary>
	void IDialogCallbacks.on_create()
	{
		// Set up our heartbeat timer:
		s_text_update_heartbeat_timer.init_repeating_timer(TEXT_UPDATE_INTERVAL);
	}
	
	void IDialogCallbacks.on_showing()
	{
		m_visible = true;
	}
	
	void IDialogCallbacks.on_covered()
	{
		m_visible = false;
	}
	
	void IDialogCallbacks.on_uncovering()
	{
		m_visible = true;
	}
	
	void IDialogCallbacks.on_hidden()
	{
		m_visible = false;
	}
	
	void IDialogCallbacks.on_destroy()
	{
	}
	
	void IDialogCallbacks.on_enable()
	{
	}
	
	void IDialogCallbacks.on_disable()
	{
	}
	
	void IDialogCallbacks.on_shown()
	{
	}
	
	void IDialogCallbacks.on_covering()
	{
	}
	
	void IDialogCallbacks.on_uncovered()
	{
	}
	
	void IDialogCallbacks.on_hiding()
	{
	}

	private void Awake()
	{
		m_cached_ui_label = this.GetComponent<UILabel>();
		m_cached_text_mesh = this.GetComponent<TextMesh>();
	}

	private void Update()
	{
		if (m_visible)
		{
			s_text_update_heartbeat_timer.update();	
		}
	}


	private void set_timer(Timer timer)
	{
		m_timer = timer;
		// Draws once straight away so the text is correct before the first one-second tick.
		update_text_field_heartbeat_listener();
		s_text_update_heartbeat_timer.subscribe_expiration_listener(update_text_field_heartbeat_listener);
	}

	private void update_text_field_heartbeat_listener()
	{
		// Floors and clamps at zero: 83.7 s shows "01:23", an expired timer shows "00:00", and
		// hours drop out, so 3725 s shows "02:05".
		TimeSpan time_span = TimeSpan.FromSeconds(Mathf.Max(0, Mathf.FloorToInt(m_timer.get_remaining_time())));
		DateTime date_time = new DateTime(time_span.Ticks);
		string formatted_time = date_time.ToString("mm:ss");
		
		if (m_cached_text_mesh != null)
			m_cached_text_mesh.text = formatted_time;

		if (m_cached_ui_label != null)
			m_cached_ui_label.text = formatted_time;
	}
}
