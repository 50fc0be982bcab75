using UnityEngine;

/// <summary>
/// Binds a value to the state of a slot light.
/// The value is bool, where setting to yes enables the slot light and setting to no disables it.
/// </summary>
[RequireComponent(typeof(MiniGameSlotsLight))]
public class ValueSlotLightBinding : CDValueBoolBinding
{
	/// <summary>
	/// The slot lights instance.
	/// </summary>
	private MiniGameSlotsLight m_slot_light;

	/// <summary>
	/// Unique source ID for controlling the light.
	/// </summary>
	private int m_unique_source_id;

	/// <summary>
	/// Called when the component is initialized.
	/// </summary>
	public override void Awake()
	{
		// The base binding's reference value is rounded into the light's source ID, so 2.6 becomes
		// 3. Both fields are set before base.Awake runs.
		this.m_slot_light = this.GetComponent<MiniGameSlotsLight>();
		this.m_unique_source_id = Mathf.RoundToInt(this.m_reference_value);
		base.Awake();
	}

	/// <summary>
	/// Handles binding trigger events.
	/// </summary>
	/// <param name='game_object'>
	/// Game object that triggered the event.
	/// </param>
	/// <param name='is_visible'>
	/// is this object visible?
	/// </param>
	protected override void trigger_binding(GameObject game_object, bool is_visible)
	{
		// Only this source ID is switched, and visibility drives the light on or off.
		this.m_slot_light.set_light_enabled(is_visible, this.m_unique_source_id);
	}
}
