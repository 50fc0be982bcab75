using UnityEngine;

/// <summary>
/// Binding for WheelCounter classes.
/// Just takes a float value and sets it in the counter.
/// Allows values to set their TargetValue directly without needing to be disabled
/// in the editor before gameplay.
/// </summary>
[RequireComponent(typeof(WheelCounter))]
public class ValueWheelCounterBinding : CDValueFloatBinding
{
	/// <summary>
	/// The cached wheel counter.
	/// </summary>
	private WheelCounter m_cached_counter;

	private void Start()
	{
		// The counter is cached in Start. Triggers that arrive earlier are skipped by the null
		// check.
		this.m_cached_counter = this.GetComponent<WheelCounter>();
	}

	/// <summary>
	/// Handles binding trigger events.
	/// </summary>
	/// <param name='game_object'>
	/// Game object that triggered the event.
	/// </param>
	/// <param name='counter_value'>
	/// Counter value.
	/// </param>
	protected override void trigger_binding(GameObject game_object, float counter_value)
	{
		if (this.m_cached_counter != null)
		{
			// WheelCounter animates toward TargetValue itself, so the value is passed through
			// unchanged.
			this.m_cached_counter.TargetValue = counter_value;
		}
	}
}
