using UnityEngine;
using System;
using System.Linq;
using System.Collections;

/// <summary>
/// Prize item with a rarity-based weight. While m_transformation_target is set, the identity
/// getters below report the target's ids, so a mystery box is tracked as the prize it turns into.
/// </summary>
public class ItemTypePrize : ItemCollectable, IWeightedObject
{	
	// Used for when a prize is a mystery box.
	[HideInInspector]
	public ItemTypePrize m_transformation_target;
	
	// Play effects when the prize has certain events (such as invoking its activation method)
	[SerializeField]
	private PrizeEventEffect[] m_prize_event_effects_data;
	
	// effects that can be triggered by an event
	
	// Describes an array of effects that can be played by certain peices of code using the PrizeEventEffectType
	// enum. This class keeps an array of them, can be invoked as any other effect data, with the option of setting values
	// on particles.
	// IMPORTANT NOTE: the ParticleSystem effects NEED their discards in place!!!  The only way to "play" them
	// again is to re-enale their game object.
	[Serializable]
	public class PrizeEventEffect
	{
		public PrizeEventEffectType 		m_effect_type;
		public ParticleSystem[] 			m_particle_effect_data;
		public Sound.SerializableSoundData[]	m_sound_effect_data;
		public float						m_activation_delay;
	}
	
	// This is how much the prize is worth in game.
	[SerializeField] private int m_sell_value;
	public int SellValue{get{return m_sell_value;}}
	
	// flag for sorting in storage page
	[SerializeField] private bool m_is_rare = false;
	public bool IsRare { get { return m_is_rare; } }
	
	public float Weight
	{
		get
		{
			// The AB variables are read on every access, so a change to the remote rare or common
			// weight applies without re-serializing the prize.
			return m_is_rare ? ABVariables.PRIZE_RARE_WEIGHT.Value : ABVariables.PRIZE_COMMON_WEIGHT.Value;
		}
	}
	
	// Used, during the setup process, to adjust the drag component on any instantiated versions
	// of this prize, even if they are going to be small.
	// Out of the current assets, the Gold Coins are the only prizes (thus far) requiring this,
	// but this is a generic flag for that scenario.
	[SerializeField] 
	private bool m_adjust_drag = true;
	public bool AdjustDrag { get { return m_adjust_drag; } }
	
	public override string SystemId
	{
		get
		{
			// Prizes can be mystery boxes, which themselves provide other prizes.
			// This indirect reference
			if( null != m_transformation_target )
			{
				// If the target has its own target, this follows the chain down to the last prize
				// in it.
				return m_transformation_target.SystemId;
			}
			return base.SystemId;
		}
	}
	
	public override string GroupId
	{
		get
		{
			// Prizes can be mystery boxes, which themselves provide other prizes.
			// This indirect reference
			if( null != m_transformation_target )
			{
				return m_transformation_target.GroupId;
			}
			return base.GroupId;
		}
	}
	
	/// <summary>
	/// The id that points to a particular prize's itmID field in Tuning on the server.
	/// </summary>
	public override string ItemId
	{
		get
		{
			// Prizes can be mystery boxes, which themselves provide other prizes.
			// This indirect reference
			if( null != m_transformation_target )
			{
				return m_transformation_target.ItemId;
			}
			return base.ItemId;
		}
	}
	
	public override string MetricsId
	{
		get
		{
			// Prizes can be mystery boxes, which themselves provide other prizes.
			// This indirect reference
			if( null != m_transformation_target )
			{
				return m_transformation_target.MetricsId;
			}
			return base.MetricsId;
		}
	}
	
	// the "play this effect" flags are really a bit mask field.
	public void play_effect(PrizeEventEffectType play_this_effect)
	{	
		// valid enum on a non-zero bit?
		if (	
			(!Enum.IsDefined(typeof(PrizeEventEffectType), play_this_effect)) ||
			(play_this_effect == PrizeEventEffectType.PRIZE_EVENT_NONE)
			)
		{
			// doesn't match a defined case
			return;
		}
		
		// Only the first entry with this type is used; any later entries with the same type are
		// never played.
		PrizeEventEffect this_effect = m_prize_event_effects_data.FirstOrDefault(x => x.m_effect_type == play_this_effect);
		if (this_effect == null)
		{
			// No content match
			return;
		}
		
		// for each particle, activate the particle rendering.

		foreach (ParticleSystem particle in this_effect.m_particle_effect_data)
		{
			// SetActive(true) does nothing on an object that is already active, so the particles
			// replay only after something has deactivated it again.
			particle.gameObject.SetActive(true);
		}
		
		// for each sound, play the sound(s).
		foreach (Sound.SerializableSoundData sound in this_effect.m_sound_effect_data)
		{
			// Invalid sound entries are skipped without logging.
			if (sound.IsValid)
			{
				MonoBehaviourSingleton<Sound>.Instance.play_sfx(sound);
			}
		}
		
	}
	
	/// <summary>
	/// Plays one of the enum defined effects for this prize.  Once all the calcuations are done, it will call the activation_function
	/// as passed in (typically, a method to play an in-bonus animation overlay or something that fits that same use
	/// case.  Any method passed in has to match a signature of returning void and accepting an object[] as its one parameter
	/// if there are no flags to set, explicitly set the PrizeEventEffectType to PRIZE_EVENT_NONE
	/// </summary>
	/// <param name="play_this_effect">Play this effect.</param>
	/// <param name="activation_function">Activation function.</param>
	public void play_effect_then_activate_method(PrizeEventEffectType play_this_effect,
													Action<object[]> activation_function, params object[] activation_parameters)
	{	
		
		// valid enum on a non-zero bit?
		if (	
			(!Enum.IsDefined(typeof(PrizeEventEffectType), play_this_effect)) ||
			(play_this_effect == PrizeEventEffectType.PRIZE_EVENT_NONE)
			)
		{
			// doesn't match a defined case
			StartCoroutine(call_action_with_delay(activation_function, activation_parameters, 0.0f));
			// The action still runs when there is no effect. It goes through the coroutine with
			// zero delay, so it runs on a later frame, never inside this call.
			return;
		}
		
		PrizeEventEffect this_effect = m_prize_event_effects_data.FirstOrDefault(x => x.m_effect_type == play_this_effect);
		if (this_effect == null)
		{
			// No content match
			StartCoroutine(call_action_with_delay(activation_function, activation_parameters, 0.0f));
			// Same fallback as above: a type with no configured entry still activates, with no
			// delay.
			return;
		}
		
		// for each particle, activate the particle rendering.

		foreach (ParticleSystem particle in this_effect.m_particle_effect_data)
		{
			particle.gameObject.SetActive(true);
		}
		
		// for each sound, play the sound(s).
		foreach (Sound.SerializableSoundData sound in this_effect.m_sound_effect_data)
		{
			if (sound.IsValid)
			{
				MonoBehaviourSingleton<Sound>.Instance.play_sfx(sound);
			}
		}
		
		// Sounds and particles are not waited on. Only m_activation_delay decides when the action
		// runs.
		StartCoroutine(call_action_with_delay(activation_function, activation_parameters, this_effect.m_activation_delay));
	}
	
	/// <summary>
	/// since the is basically MonoBehaviour, can invoke a coroutine which waits a given amount of time (to let effects
	/// play and most of them are based on frame-time calculations and then a generic action (typicially, activate an overlay)
	/// is called with the passed in parameters based on the passed in delay
	/// </summary>
	/// <returns>The action with delay.</returns>
	/// <param name="activation_function">Activation function.</param>
	/// <param name="activation_parameters">Activation parameters.</param>
	/// <param name="delay_length">Delay length.</param>
	private IEnumerator call_action_with_delay( Action<object[]> activation_function,
											   object[] activation_parameters, float delay_length )
	{
		// Unity stops this coroutine if the prize object is deactivated or destroyed, and then the
		// action never runs.
		yield return new WaitForSeconds(delay_length);
		activation_function(activation_parameters);
	}
	
}
