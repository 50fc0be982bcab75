using System;
using UnityEngine;

/// <summary>
/// Reports a metrics event when activated (the metrics handler tracks it).
/// </summary>
public class ActivatorMetrics : Activator
{
	[SerializeField] private string m_event_name = string.Empty;
	[SerializeField] private string m_subtype_1 = string.Empty;
	[SerializeField] private string m_subtype_2 = string.Empty;
	[SerializeField] private string m_subtype_3 = string.Empty;
	[SerializeField] private string m_source = string.Empty;
	[SerializeField] private string m_type = string.Empty;

	// event name, subtype 1, subtype 2, subtype 3, source, type
	public static event Action<string, string, string, string, string, string> on_activate_event;

	protected override void validity_checks()
	{
		if (string.IsNullOrEmpty(m_event_name))
		{
			Debug.LogError(name + ": m_event_name is empty!", this);
		}
	}

	protected override void activate()
	{
		if (on_activate_event != null)
		{
			on_activate_event(m_event_name, m_subtype_1, m_subtype_2, m_subtype_3, m_source, m_type);
		}
	}
}
