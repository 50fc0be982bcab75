/*
 * Drives the HUD of the slots mini-game: it shows the icon and name for a won reward, plays the
 * reward animation and routes the back button to hiding the game. The named-value and callback
 * interfaces forward to private registries. Awake registers the OnBackButtonClicked callback and
 * the RewardAmount value, and init must supply the MiniGameSlots before the back button is used.
 */
using System;
using UnityEngine;

public class MiniGameSlotsHUD : MonoBehaviour, ICDNamedValueRegistry, ICallbackRegistry
{
	[SerializeField] private Animation m_reward_animation;
	[SerializeField] private UILabel m_reward_label;
	[SerializeField] private RewardIconDefinition[] m_reward_icons;

	private MiniGameSlots m_mini_game_slots;

	private CallbackRegistry m_callbacks = new CallbackRegistry();

	private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
	/// <summary>
	/// Exposed through the registry as RewardAmount so bound UI can display it; amounts of 1 or
	/// less become an empty string.
	/// </summary>
	protected SmartValue<string> m_reward_amount  = new SmartValue<string>("RewardAmount");

	#region iface interface functions
	bool ICallbackRegistry.call( string name, int index, GameObject game_object ) { return m_callbacks.call( name, index, game_object ); }
	void ICallbackRegistry.register_callback( string name, CallbackRegistryDelegate callback ) { m_callbacks.register_callback( name, callback ); }

	void ICDNamedValueRegistry.register_value( string name, CDNamedValue value_in ) { m_named_values.register_value( name, value_in ); }
	CDNamedValue ICDNamedValueRegistry.get_named_value( string name ) { return m_named_values.get_named_value( name ); }
	T ICDNamedValueRegistry.get_named_value<T>( string name ) { return m_named_values.get_named_value<T>( name ); }
	void ICDNamedValueRegistry.output_debug_info() { m_named_values.output_debug_info(); }
	#endregion

	private void Awake()
	{
		((ICallbackRegistry)this).register_callback("OnBackButtonClicked", on_back_button_clicked_listener);

		m_named_values.register_value(m_reward_amount.Name, m_reward_amount);
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void validity_checks()
	{
	}

	/// <summary>
	/// Hides every reward icon until play_reward_animation picks one.
	/// </summary>
	public void init(MiniGameSlots mini_game_slots)
	{
		m_mini_game_slots = mini_game_slots;
		for(int i = 0; i < m_reward_icons.Length; i++)
		{
			m_reward_icons[i].m_reward_icon_gameobject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows only the icons whose identifier equals reward_identifier. If several match, the label
	/// takes the last one's name; if none match, all icons are hidden and the label keeps its old
	/// text. An amount of 3 shows "3", and 1 shows nothing.
	/// </summary>
	public void play_reward_animation(string reward_identifier, int reward_amount)
	{
		m_reward_amount.Value = reward_amount <= 1 ? string.Empty : reward_amount.ToString();

		for (int i = 0; i < m_reward_icons.Length; i++)
		{
			bool is_visible = m_reward_icons[i].m_reward_identifier == reward_identifier;
			m_reward_icons[i].m_reward_icon_gameobject.SetActive(is_visible);

			if (is_visible)
			{
				m_reward_label.text = m_reward_icons[i].m_reward_name;
			}
		}

		m_reward_animation.Play();
	}

	/// <summary>
	/// Length of the animation's default clip, so callers can wait for it to finish.
	/// </summary>
	public float get_reward_animation_time()
	{
		return m_reward_animation.clip.length;
	}

	private void on_back_button_clicked_listener(int index, GameObject button)
	{
		m_mini_game_slots.hide_game();
	}

	/// <summary>
	/// Inspector entry that pairs an icon object with the identifier that selects it and the name
	/// shown on the label.
	/// </summary>
	[Serializable]
	private class RewardIconDefinition
	{
		public GameObject m_reward_icon_gameobject;
		public string m_reward_identifier = string.Empty;
		public string m_reward_name = string.Empty;
	}
}
