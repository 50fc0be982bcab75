/*
 * Drives the spin wheel UI. spin plays the spin animation, effects and sound, while a second
 * coroutine eases a transform to the reward's target angle, and gives the reward once the clip
 * ends. The listener for SpinWheelReward.on_give_reward_event launches the currency flyoffs and
 * optional fireworks. After the flyoff wait it clears IsBusy, returns to idle and raises
 * on_spin_finished_event. IsBusy drops overlapping spins from the start of a spin until that
 * callback. The out-of-spins visuals follow the spin count at idle and whenever spins increase.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
	public static event Action on_spin_finished_event;

	public bool IsBusy { get; private set; }

	[SerializeField] private Animation m_spin_animation;
	[SerializeField] private Transform m_rotation_adjustment_transform;
	[SerializeField] private AnimationCurve m_rotation_adjustment_curve;
	[SerializeField] private float m_rotation_adjustment_duration = 2f;
	[SerializeField] private Transform m_flyoff_start_position;
	[SerializeField] private ParticleSystem m_spin_start_particle_system;
	[SerializeField] private TweenRotation m_spin_start_tween;
	[SerializeField] private ParticleSystem m_spin_button_idle_particle_system;
	[SerializeField] private ParticleSystem m_stars_particle_system;
	[SerializeField] private ParticleSystem m_fireworks_particle_system;
	[SerializeField] private float m_fireworks_duration_factor = 2.5f;


	[SerializeField] private WidgetPlayerResource m_widget_primary_currency;
	[SerializeField] private WidgetPlayerResource m_widget_premium_currency;
	[SerializeField] private WidgetPlayerResource m_widget_spin_wheel_spins_currency;
	[SerializeField] private ResourceID m_flyoff_primary_currency_reward;
	[SerializeField] private ResourceID m_flyoff_premium_currency_reward;
	[SerializeField] private ResourceID m_flyoff_prize_reward;
	[SerializeField] private ResourceID m_flyoff_out_of_spins;

	[SerializeField] private TweenScale[] m_out_of_spins_tweens;
	[SerializeField] private GameObject[] m_out_of_spins_objects;

	/// <summary>
	/// Holds the adjustment transform's euler angles, refreshed before each use. x and y are kept,
	/// and only z is driven.
	/// </summary>
	private Vector3 m_starting_rotation = MathHelper.VECTOR3_ZERO;


	/// <summary>
	/// Snaps the wheel to an absolute z angle in degrees, keeping the current x and y.
	/// </summary>
	public void set_starting_rotation(float rotation)
	{
		m_starting_rotation = m_rotation_adjustment_transform.localRotation.eulerAngles;
		m_rotation_adjustment_transform.localRotation = Quaternion.Euler(new Vector3(m_starting_rotation.x, m_starting_rotation.y, rotation));
	}

	public void spin(SpinWheelReward reward)
	{
		// A call made during a spin is dropped, not queued. IsBusy stays true until the
		// give-reward listener's delayed callback clears it.
		if (IsBusy)
		{
			return;
		}
		StartCoroutine(spin_coroutine(reward));
	}

	public void not_enough_spins()
	{
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff(m_flyoff_out_of_spins);
		m_widget_spin_wheel_spins_currency.tween_text_color();
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CannotSell);
	}

	#region Private

	#region idle_no_spins

	private void play_idle()
	{
		m_spin_button_idle_particle_system.Play(true);
		m_stars_particle_system.Stop(true);

		update_out_of_spins();
	}

	private void update_out_of_spins()
	{
		// The out-of-spins tweens and objects are hidden when has_amount for one spin succeeds,
		// and shown otherwise.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.SpinWheelSpins, 1))
		{
			Array.ForEach(m_out_of_spins_tweens, x => x.Stop());
			Array.ForEach(m_out_of_spins_objects, x => x.SetActive(false));
		}
		else
		{
			Array.ForEach(m_out_of_spins_tweens, x => x.PlayForward());
			Array.ForEach(m_out_of_spins_objects, x => x.SetActive(true));
		}
	}

	#endregion

	#region Coroutines

	private IEnumerator spin_coroutine(SpinWheelReward reward)
	{
		IsBusy = true;

		m_spin_button_idle_particle_system.Stop(true);

		m_spin_animation.Play();

		m_spin_start_particle_system.Play(true);

		m_spin_start_tween.ResetToBeginning();
		m_spin_start_tween.PlayForward();

		m_stars_particle_system.Play(true);

		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.SpinWheelSpin, 0f, 1f, false);

		// This runs alongside the current coroutine. The reward is given after the clip length,
		// whether or not the rotation ease has finished.
		StartCoroutine(spin_rotation_adjustment_coroutine(reward));

		yield return new WaitForSeconds(m_spin_animation.clip.length);

		reward.give_reward();
	}

	private IEnumerator spin_rotation_adjustment_coroutine(SpinWheelReward reward)
	{
		m_starting_rotation = m_rotation_adjustment_transform.localRotation.eulerAngles;

		// Map the target rotation in the -180 through 180 range
		float target_z = m_starting_rotation.z + MathHelper.get_difference_between_angles(m_starting_rotation.z, reward.RotationAdjustmentTarget);

		// Timing uses Time.time, so the ease follows scaled time.
		float start_time = Time.time;
		float amount_done = 0f;

		while (amount_done < 1f)
		{
			yield return new WaitForEndOfFrame();

			// With a duration of 2, one second in gives 0.5. The curve maps that to the lerp
			// fraction between the start and target angles.
			amount_done = Mathf.Clamp01((Time.time - start_time) / m_rotation_adjustment_duration);
			m_rotation_adjustment_transform.localRotation = Quaternion.Euler(m_starting_rotation.x,
																																			 m_starting_rotation.y,
																																			 Mathf.Lerp(m_starting_rotation.z,
																																									target_z,
																																									m_rotation_adjustment_curve.Evaluate(amount_done)));
		}


		// The final set pins the exact target in case the curve does not end at 1.
		m_rotation_adjustment_transform.localRotation = Quaternion.Euler(new Vector3(m_starting_rotation.x, m_starting_rotation.y, target_z));
	}


	#endregion

	#region Listeners

	private void on_give_reward_listener(SpinWheelReward spin_wheel_reward)
	{
		ResourceID resource_id = null;
		WidgetPlayerResource player_resource_to_update = null;

		// The reward's concrete type picks the flyoff resource and the widget it animates into.
		// RewardPlayerResource always targets the spins widget.
		if (spin_wheel_reward.Reward is RewardCoin)
		{
			resource_id = m_flyoff_primary_currency_reward;
			player_resource_to_update = m_widget_primary_currency;
		}
		else if (spin_wheel_reward.Reward is RewardDozerDollar)
		{
			resource_id = m_flyoff_premium_currency_reward;
			player_resource_to_update = m_widget_premium_currency;
		}
		else if(spin_wheel_reward.Reward is RewardPlayerResource)
		{
			resource_id = m_flyoff_prize_reward;
			player_resource_to_update = m_widget_spin_wheel_spins_currency;

		}
		else
		{
			
			return;
		}


		// The returned wait time paces what follows. The busy reset fires after it, and fireworks
		// run for wait_time times the factor, so 2 s becomes 5 s with the default 2.5.
		float wait_time = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs(resource_id,
		                                                                                       spin_wheel_reward.Reward.get_reward_amount(),
		                                                                                       player_resource_to_update,
		                                                                                       start:m_flyoff_start_position,
		                                                                                       delay:0f,
		                                                                                       is_premium_currency: spin_wheel_reward.Reward is RewardDozerDollar);

		// Enable firework particles with an increased duration
		if (spin_wheel_reward.ShouldShowFireworks)
		{
			// The child systems are fetched once and captured, so the delayed callback disables
			// the same emission modules enabled here.
			var firework_particle_systems = m_fireworks_particle_system.GetComponentsInChildren<ParticleSystem>();
			foreach (var firework_system in firework_particle_systems)
			{
				// The emission module is a struct handle. Setting enabled on this copy still
				// applies to the particle system.
				var emission_module = firework_system.emission;
				emission_module.enabled = true;
			}

			m_fireworks_particle_system.Play();

			GameHelper.wait_to_call(this, () =>
			{
				if (firework_particle_systems != null)
				{
					foreach (var firework_system in firework_particle_systems)
					{
						var emission_module = firework_system.emission;
						emission_module.enabled = false;
					}
				}
			}, wait_time * m_fireworks_duration_factor);
		}

		// This callback is the only place IsBusy goes false, which lets spin run again.
		GameHelper.wait_to_call(this, () =>
		{
			IsBusy = false;
			play_idle();

			if (on_spin_finished_event != null)
			{
				on_spin_finished_event();
			}

		}, wait_time);
	}

	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta)
	{
		// Only increases refresh the warning here. Decreases are picked up when play_idle runs
		// after a spin.
		if (resource_type == PlayerResourceType.SpinWheelSpins && delta > 0)
		{
			update_out_of_spins();
		}
	}


	#endregion

	#region MonoBehaviour

	private void OnDestroy()
	{
		// Unsubscribes from the static events so that a destroyed wheel stops receiving their
		// callbacks.
		SpinWheelReward.on_give_reward_event -= on_give_reward_listener;
		PlayerResource.on_player_resource_changed_event -= on_player_resource_changed_listener;
	}

	private void Awake()
	{
		SpinWheelReward.on_give_reward_event += on_give_reward_listener;
		PlayerResource.on_player_resource_changed_event += on_player_resource_changed_listener;

		// Starts idle so the out-of-spins visuals match the spin count from the first frame.
		play_idle();
	}

	#endregion

	#endregion
}
