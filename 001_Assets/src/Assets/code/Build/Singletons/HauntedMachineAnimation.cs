/*
 * Drives the haunted machine's visual reactions by effect type, where each serialized list maps an
 * effect type to shader float fades, an animation clip or a particle system. Awake records the
 * original float of each shared material and subscribes to shake point changes. A button or device
 * shake then calls play_effects with the standard or full moon variant. play_effects starts one
 * fade coroutine per cached material and plays the matching clip and particles, while stop_effects
 * writes the recorded values back and stops them. OnDestroy unsubscribes and restores the recorded
 * values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HauntedMachineAnimation : MonoBehaviourSingleton<HauntedMachineAnimation>
{
	#region Inner class
	[System.Serializable]
	private class MachineShaderEffectsData
	{
		public HauntedMachineEffectsType EffectType;
		public string ShaderParameterName = string.Empty;
		public Renderer[] RendererForMaterial;
		public float TargetValue;
		public float TransitionSpeed;

		/// <summary>
		/// Original value of ShaderParameterName for each shared material, filled in Awake.
		/// Materials lacking the property are left out, so they are never faded or restored, and
		/// renderers that share a material give a single entry.
		/// </summary>
		public Dictionary<Material, float> m_materials_cached_values { get; set; }
	}

	[System.Serializable]
	private class MachineAnimationEffectsData
	{
		public HauntedMachineEffectsType EffectType;
		public Animation AnimationPlayer;
		public AnimationClip Clip;
	}

	[System.Serializable]
	private class MachineParticleEffectsData
	{
		public HauntedMachineEffectsType EffectType;
		public ParticleSystem Particles;
	}
	#endregion

	#region Variables/Properties

	[SerializeField]
	private MachineShaderEffectsData[] m_machine_shader_effects_data;

	[SerializeField]
	private MachineAnimationEffectsData[] m_machine_animation_effects_data;

	[SerializeField]
	private MachineParticleEffectsData[] m_machine_particle_effects_data;
	#endregion

	#region Monobehaviors

	private void Awake()
	{
		MonoBehaviourSingleton<HauntedMachineAnimation>.Instance = this;
		foreach (var effects_data in m_machine_shader_effects_data)
		{
			effects_data.m_materials_cached_values = new Dictionary<Material, float>();
			foreach (var render in effects_data.RendererForMaterial)
			{
				// Uses sharedMaterial, so a fade changes the material for every renderer that uses
				// it rather than a per-renderer copy.
				Material mat = render.sharedMaterial;
				if (null != mat)
				{
					if (effects_data.m_materials_cached_values == null)
						effects_data.m_materials_cached_values = new Dictionary<Material, float>();

					if (!mat.HasProperty(effects_data.ShaderParameterName))
						continue;

					effects_data.m_materials_cached_values[mat] = mat.GetFloat(effects_data.ShaderParameterName);
				}
			}
		}

		// Paired with the unsubscribe in OnDestroy.
		ShakeSystem.on_shake_points_changed_event += shake_points_listener;
	}

	private void OnDestroy()
	{
		ShakeSystem.on_shake_points_changed_event -= shake_points_listener;

		if (m_machine_shader_effects_data.Length == 0)
			return;

		foreach (var effects_data in m_machine_shader_effects_data)
		{
			foreach (KeyValuePair<Material, float> pair in effects_data.m_materials_cached_values)
			{
				// Writes the recorded value back so values set during play do not outlast this
				// object on the shared material.
				pair.Key.SetFloat(effects_data.ShaderParameterName, pair.Value);
			}
		}
	}
	#endregion

	#region Private Interface
	public void play_effects(HauntedMachineEffectsType effects_type)
	{
		// Only the first entry in each list with this effect type is used. A type absent from a
		// list simply skips that kind of effect.
		var shader_effects_data = m_machine_shader_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (shader_effects_data != null)
		{
			foreach (var component in shader_effects_data.m_materials_cached_values)
			{
				StartCoroutine(play_shader_effect(component.Key, shader_effects_data.ShaderParameterName, shader_effects_data.TargetValue, shader_effects_data.TransitionSpeed));
			}
		}

		var animation_effects_data = m_machine_animation_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (animation_effects_data != null)
		{
			play_animation(animation_effects_data);
		}

		var particle_effects_data = m_machine_particle_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (particle_effects_data != null)
		{
			particle_effects_data.Particles.Play();
		}
	}

	public void stop_effects(HauntedMachineEffectsType effects_type)
	{
		var shader_effects_data = m_machine_shader_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (shader_effects_data != null)
		{
			foreach (var component in shader_effects_data.m_materials_cached_values)
			{
				// Resets instantly to the value recorded in Awake rather than fading back.
				component.Key.SetFloat(shader_effects_data.ShaderParameterName, component.Value);
			}
		}

		var animation_effects_data = m_machine_animation_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (animation_effects_data != null)
		{
			stop_animation(animation_effects_data);
		}

		var particle_effects_data = m_machine_particle_effects_data.FirstOrDefault(x => x.EffectType == effects_type);
		if (particle_effects_data != null)
		{
			particle_effects_data.Particles.Stop();
		}
	}

	private void play_animation(MachineAnimationEffectsData play_this)
	{
		if (null != play_this.AnimationPlayer && null != play_this.Clip)
		{
			play_this.AnimationPlayer.Play(play_this.Clip.name);
		}
	}

	private void stop_animation(MachineAnimationEffectsData stop_playing_this)
	{
		// Stops the clip only when this player is currently playing it.
		if (null != stop_playing_this.AnimationPlayer && null != stop_playing_this.Clip && stop_playing_this.AnimationPlayer.IsPlaying(stop_playing_this.Clip.name))
		{
			stop_playing_this.AnimationPlayer.Stop(stop_playing_this.Clip.name);
		}
	}

	/// <summary>
	/// how_long is the fade duration in seconds. A negative value does nothing, and zero sets the
	/// target at once.
	/// </summary>
	private IEnumerator play_shader_effect(Material which_material, string which_variable, float target_value, float how_long)
	{
		if (null == which_material || string.IsNullOrEmpty(which_variable) || !which_material.HasProperty(which_variable) || 0 > how_long)
			yield break;

		if (how_long == 0)
		{
			which_material.SetFloat(which_variable, target_value);
			yield break;
		}

		float starting_value = which_material.GetFloat(which_variable);
		float current_value = starting_value;
		// True when the value must rise toward the target, and this chooses which branch moves it.
		bool going_down = target_value > current_value;

		while (current_value != target_value)
		{
			if (going_down)
			{
				// Each step is a fixed share of the total distance per second, so the fade lasts
				// about how_long seconds. For example, 0 to 2 over 0.5 s with 0.02 s frames adds
				// 0.08 per frame and finishes after 25 frames. The clamp stops any overshoot,
				// which lets the loop condition end.
				current_value += Mathf.Abs(target_value - starting_value) * Time.deltaTime / how_long;
				if (current_value > target_value)
					current_value = target_value;
			}
			else
			{
				current_value -= Mathf.Abs(target_value - starting_value) * Time.deltaTime / how_long;
				if (current_value < target_value)
					current_value = target_value;
			}

			which_material.SetFloat(which_variable, current_value);

			yield return new WaitForEndOfFrame();
		}
	}

	private void shake_points_listener(int old_shake_points, ShakeSystem.ShakePointsTransactionType transaction_type, string source_name)
	{
		// Only shakes from the button or the device start effects, and other shake point
		// transactions are ignored.
		if (transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeButtonPress ||
			transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeDevice)
		{
			// Full moon mode selects the FullMoonShake entries instead of StandardShake.
			if (MonoBehaviourSingleton<FullMoonMode>.Instance.m_full_moon_mode_is_active)
			{
				play_effects(HauntedMachineEffectsType.FullMoonShake);
			}
			else
			{
				play_effects(HauntedMachineEffectsType.StandardShake);
			}
		}
	}

	#endregion
}
