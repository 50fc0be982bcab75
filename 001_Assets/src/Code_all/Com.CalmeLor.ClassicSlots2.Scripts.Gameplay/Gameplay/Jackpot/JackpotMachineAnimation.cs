/*
 * Drives the jackpot slot machine's visuals and sounds: reel spins, double-or-nothing spins,
 * machine lights, particle effects and the bonus meter. Most clips are played through a table
 * built in Awake that maps each AnimationClip to the child Animation holding it, while light
 * sequences run on this object's own Animation. A spin stores the icon grid and end type. Named
 * callbacks registered with DefaultCallbackRegistry then carry the spin forward: the
 * start-finished callback plays the end clip matching the end type, and each icon reset callback
 * writes the next grid row into a reel sprite. The finished callback restores idle lights, raises
 * on_spin_finished_event and sets a flag so the next spin first swaps the primary and secondary
 * reel icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JackpotMachineAnimation : MonoBehaviourSingleton<JackpotMachineAnimation>
{
	/// <summary>
	/// Pairs an end clip with the SlotMachineAnimationEndType that selects it;
	/// on_spin_start_finished_receiver plays the first entry whose EndType matches the current
	/// spin.
	/// </summary>
	[Serializable]
	private class SlotEndAnimationData
	{
		public AnimationClip Clip;
		public SlotMachineAnimationEndType EndType = SlotMachineAnimationEndType.Default;
	}

	/// <summary>
	/// Config for one lights type; play_lights uses the first entry whose LightsType matches. A
	/// negative Speed starts the clip from its end, and a SoundFX other than None plays when the
	/// entry starts.
	/// </summary>
	[Serializable]
	private class MachineLightsAnimationData
	{
		public SlotMachineLightsType LightsType;
		public AnimationClip Clip;
		public float Speed = 1f;
		public Sound.SoundFX SoundFX = Sound.SoundFX.None;
	}

	public const int SLOT_MACHINE_ICONS_ROWS = 30;
	/// <summary>
	/// m_current_rows, the icon tweens and reset_icon_sprites assume three reel columns; each reel
	/// icon array needs at least this many entries or Awake throws while building the tween grid.
	/// </summary>
	public const int SLOT_MACHINE_ICONS_COLUMNS = 3;

	[SerializeField]
	private AnimationClip m_dice_launch_animation;

	[SerializeField]
	private AnimationClip m_slot_machine_up;

	[SerializeField]
	private AnimationClip m_slot_machine_down;

	[SerializeField]
	private AnimationClip m_slot_spin;

	[SerializeField]
	private AnimationClip m_slot_spin_double_or_nothing_win;

	[SerializeField]
	private AnimationClip m_slot_spin_double_or_nothing_loss;

	[SerializeField]
	private AnimationClip m_display_bonus_letters;

	[SerializeField]
	private AnimationClip m_bonus_meter_fill;

	[SerializeField]
	private AnimationClip m_transition_in_double_or_nothing;

	[SerializeField]
	private AnimationClip m_transition_out_double_or_nothing;

	[SerializeField]
	private float m_slot_spin_speed = 1f;

	[SerializeField]
	private SlotEndAnimationData[] m_slot_end_data;

	[SerializeField]
	private MachineLightsAnimationData[] m_machine_lights_data;

	[SerializeField]
	private Texture m_lights_default_texture;

	[SerializeField]
	private Texture m_lights_free_spins_texture;

	[SerializeField]
	private Color m_lights_default_color = default(Color);

	[SerializeField]
	private Color m_lights_free_spins_color = default(Color);

	/// <summary>
	/// One renderer per column for each of the two icon layers; reset_icon_sprites swaps sprite and
	/// position between matching entries of these two arrays.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] m_primary_reel_icons = new SpriteRenderer[SLOT_MACHINE_ICONS_COLUMNS];

	[SerializeField]
	private SpriteRenderer[] m_secondary_reel_icons = new SpriteRenderer[SLOT_MACHINE_ICONS_COLUMNS];

	[SerializeField]
	private TweenScale m_free_spins_icon_tween;

	[SerializeField]
	private Transform m_double_icon;

	[SerializeField]
	private Transform m_nothing_icon;

	[SerializeField]
	private GameObject[] m_spin_game_objects;

	[SerializeField]
	private GameObject[] m_double_or_nothing_spin_game_objects;

	[SerializeField]
	private ParticleSystem[] m_fireworks_particle_systems;

	[SerializeField]
	private ParticleSystem[] m_reel_particle_system;

	[SerializeField]
	private ParticleSystem m_reel_win_effect;

	[SerializeField]
	private ParticleSystem m_free_spins_particle_system;

	/// <summary>
	/// Set by spin; it picks the end clip once the spin start finishes, and for Anticipation02 it
	/// keeps column 1 out of the swap in reset_icon_sprites.
	/// </summary>
	private SlotMachineAnimationEndType m_slot_machine_end_type = SlotMachineAnimationEndType.Default;

	/// <summary>
	/// Icon grid of the current spin, indexed [column, row]; set_slot_icon reads it as the reels
	/// advance.
	/// </summary>
	private JackpotSlotMachineIcon[,] m_slot_machine_icons;

	/// <summary>
	/// Last grid row shown per column; spin resets each to 1, and every reset callback for that
	/// column, primary or secondary, pre-increments it, so the first reset shows row 2.
	/// </summary>
	private int[] m_current_rows = new int[SLOT_MACHINE_ICONS_COLUMNS];

	/// <summary>
	/// Set when a spin finishes and cleared by reset_icon_sprites, so the layer swap runs once, at
	/// the start of the next spin.
	/// </summary>
	private bool m_reset_icons_on_spin;

	/// <summary>
	/// This object's own Animation, used for lights; light clips chosen by type are played on it
	/// directly rather than looked up in m_animation_table.
	/// </summary>
	private Animation m_lights_animation;

	/// <summary>
	/// Filled in Awake; when one clip sits in several child Animation components, the last one
	/// found is the one kept.
	/// </summary>
	private Dictionary<AnimationClip, Animation> m_animation_table = new Dictionary<AnimationClip, Animation>();

	/// <summary>
	/// Shared materials that showed the default lights texture in Awake; the set_lights methods
	/// recolor these, so every renderer sharing them changes together.
	/// </summary>
	private List<Material> m_lights_materials = new List<Material>();

	/// <summary>
	/// Starts true so the first transition into double-or-nothing leaves the icons where they are.
	/// </summary>
	private bool m_won_last_double_or_nothing = true;

	/// <summary>
	/// Row 0 holds the primary reel icons' tweens and row 1 the secondary ones, one column per
	/// reel.
	/// </summary>
	private TweenScale[,] m_icon_tweens;

	public float MachineUpAnimationLength => m_slot_machine_up.length;

	public float SlotSpinSpeed => m_slot_spin_speed;

	public static event Action on_spin_started;

	public static event Action on_spin_finished_event;

	public static event Action<bool> on_spin_double_or_nothing_finished_event;

	private void Awake()
	{
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance = this;
		// Lights materials are identified by texture only here, so a material counts as a lights
		// material only if it shows the default texture at startup.
		MeshRenderer[] mesh_renderers = GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < mesh_renderers.Length; i++)
		{
			if (mesh_renderers[i].sharedMaterial.mainTexture == m_lights_default_texture)
			{
				m_lights_materials.Add(mesh_renderers[i].sharedMaterial);
			}
		}
		Animation[] animations = GetComponentsInChildren<Animation>();
		for (int j = 0; j < animations.Length; j++)
		{
			foreach (AnimationState item in animations[j])
			{
				m_animation_table[item.clip] = animations[j];
			}
		}
		m_lights_animation = GetComponent<Animation>();
		m_icon_tweens = new TweenScale[2, SLOT_MACHINE_ICONS_COLUMNS]
		{
			{
				m_primary_reel_icons[0].GetComponent<TweenScale>(),
				m_primary_reel_icons[1].GetComponent<TweenScale>(),
				m_primary_reel_icons[2].GetComponent<TweenScale>()
			},
			{
				m_secondary_reel_icons[0].GetComponent<TweenScale>(),
				m_secondary_reel_icons[1].GetComponent<TweenScale>(),
				m_secondary_reel_icons[2].GetComponent<TweenScale>()
			}
		};
		CoinBonusSystem.on_multicoin_bonus_event += on_multicoin_bonus_listener;
		Progression.on_level_change_event += on_level_change_listener;
		Menus.on_after_screen_change_event += on_after_screen_change_listener;
		// Receivers are registered under string names; whatever invokes them must use these
		// strings, which are independent of the method names.
		DefaultCallbackRegistry.Instance.register_callback("on_primary_icon_0_reset_receiver", on_primary_icon_0_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_primary_icon_1_reset_receiver", on_primary_icon_1_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_primary_icon_2_reset_receiver", on_primary_icon_2_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_secondary_icon_0_reset_receiver", on_secondary_icon_0_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_secondary_icon_1_reset_receiver", on_secondary_icon_1_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_secondary_icon_2_reset_receiver", on_secondary_icon_2_reset_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_spin_finished_receiver", on_spin_finished_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_spin_start_finished_receiver", on_spin_start_finished_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_spin_double_or_nothing_win_finished_receiver", on_spin_double_or_nothing_win_finished_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_spin_double_or_nothing_loss_finished_receiver", on_spin_double_or_nothing_loss_finished_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_reel_1_stopped_receiver", on_reel_1_stopped_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_reel_2_stopped_receiver", on_reel_2_stopped_receiver);
		DefaultCallbackRegistry.Instance.register_callback("on_reel_3_stopped_receiver", on_reel_3_stopped_receiver);
		// Idle lights start as soon as the machine is set up.
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.Idle);
	}

	/// <summary>
	/// Copies sprites into both reel layers column by column; a column with no entry in the given
	/// array keeps its current sprite.
	/// </summary>
	public void set_default_icons(JackpotSlotMachineIcon[] primary, JackpotSlotMachineIcon[] secondary)
	{
		for (int i = 0; i < m_primary_reel_icons.Length; i++)
		{
			if (primary.is_index_valid(i))
			{
				m_primary_reel_icons[i].sprite = primary[i].Sprite;
			}
		}
		for (int j = 0; j < m_secondary_reel_icons.Length; j++)
		{
			if (secondary.is_index_valid(j))
			{
				m_secondary_reel_icons[j].sprite = secondary[j].Sprite;
			}
		}
	}

	public void move_slot_machine_up()
	{
		play_clip(m_slot_machine_up);
	}

	public void move_slot_machine_down()
	{
		play_clip(m_slot_machine_down);
	}

	public void play_dice_launch_animation()
	{
		play_clip(m_dice_launch_animation);
	}

	public void display_bonus_letters()
	{
		play_clip(m_display_bonus_letters);
	}

	/// <summary>
	/// Plays the bonus letters clip in reverse: the negative speed makes play_clip start it from
	/// its end.
	/// </summary>
	public void display_jackpot_letters()
	{
		play_clip(m_display_bonus_letters, -1f);
	}

	/// <summary>
	/// After a lost double-or-nothing, the double and nothing icons trade positions before the clip
	/// plays; since the swap toggles, two transitions in after the same loss put them back.
	/// </summary>
	public void transition_in_double_or_nothing()
	{
		if (!m_won_last_double_or_nothing)
		{
			Vector3 position = m_double_icon.position;
			m_double_icon.position = m_nothing_icon.position;
			m_nothing_icon.position = position;
		}
		play_clip(m_transition_in_double_or_nothing);
	}

	public void transition_out_double_or_nothing()
	{
		play_clip(m_transition_out_double_or_nothing);
	}

	/// <summary>
	/// Plays the free spins particles and schedules Stop after duration through
	/// GameHelper.wait_to_call.
	/// </summary>
	public void play_free_spin_icon_effect(float duration)
	{
		m_free_spins_particle_system.Play();
		GameHelper.wait_to_call(this, delegate
		{
			m_free_spins_particle_system.Stop();
		}, duration, false);
	}

	/// <summary>
	/// With no duration, the fireworks keep running until stop_fireworks is called; with one, a
	/// stop is scheduled.
	/// </summary>
	public void play_fireworks(float? duration = default(float?))
	{
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotFireworks);
		Array.ForEach(m_fireworks_particle_systems, delegate(ParticleSystem x)
		{
			x.Play();
		});
		if (duration.HasValue)
		{
			GameHelper.wait_to_call(this, delegate
			{
				stop_fireworks();
			}, duration.Value, false);
		}
	}

	public void stop_fireworks()
	{
		Array.ForEach(m_fireworks_particle_systems, delegate(ParticleSystem x)
		{
			x.Stop();
		});
	}

	/// <summary>
	/// After duration the tween is disabled and rewound, so the next pulse starts again from its
	/// starting value.
	/// </summary>
	public void pulse_free_spin_icon(float duration)
	{
		m_free_spins_icon_tween.PlayForward();
		GameHelper.wait_to_call(this, delegate
		{
			m_free_spins_icon_tween.enabled = false;
			m_free_spins_icon_tween.ResetToBeginning();
		}, duration, false);
	}

	/// <summary>
	/// Pulses the same column in both layers; index must be 0 to 2, or indexing the tween grid
	/// throws.
	/// </summary>
	public void pulse_icon(int index)
	{
		m_icon_tweens[0, index].PlayForward();
		m_icon_tweens[1, index].PlayForward();
	}

	/// <summary>
	/// Indices outside the reel particle array are ignored.
	/// </summary>
	public void play_reel_effect(int index)
	{
		if (m_reel_particle_system.is_index_valid(index))
		{
			m_reel_particle_system[index].Play();
		}
	}

	public void stop_reel_effects()
	{
		Array.ForEach(m_reel_particle_system, delegate(ParticleSystem x)
		{
			x.Stop();
		});
	}

	public void play_reel_win_effect()
	{
		m_reel_win_effect.Play();
	}

	/// <summary>
	/// Holds the bonus meter at a fixed point instead of playing it: speed is set to 0 and time to
	/// fill_percent of the clip length, so a 2 s clip at 0.25 is held at 0.5 s. Mathf.Lerp clamps
	/// fill_percent to 0..1. If no child Animation holds the clip, nothing happens.
	/// </summary>
	public void set_free_spins_value(float fill_percent)
	{
		Animation value = null;
		if (!m_animation_table.TryGetValue(m_bonus_meter_fill, out value))
		{
			return;
		}
		foreach (AnimationState item in value)
		{
			if (item.clip == m_bonus_meter_fill)
			{
				item.speed = 0f;
				item.time = Mathf.Lerp(0f, m_bonus_meter_fill.length, fill_percent);
			}
		}
		// Play enables the frozen state so its pose at the chosen time is shown.
		value.Play(m_bonus_meter_fill.name);
	}

	/// <summary>
	/// Starts a reel spin for the given [column, row] icon grid. The layer swap left pending by the
	/// previous spin runs first, before the new grid and end type are stored. Rows then restart at
	/// 1 and the standard spin objects are shown.
	/// </summary>
	public void spin(JackpotSlotMachineIcon[,] icons, SlotMachineAnimationEndType end_type)
	{
		if (m_reset_icons_on_spin)
		{
			reset_icon_sprites();
		}
		m_slot_machine_icons = icons;
		m_slot_machine_end_type = end_type;
		for (int i = 0; i < m_current_rows.Length; i++)
		{
			m_current_rows[i] = 1;
		}
		set_double_or_nothing_visibility(visible: false);
		// The end clip chosen later by on_spin_start_finished_receiver runs at this same
		// SlotSpinSpeed.
		play_clip(m_slot_spin, SlotSpinSpeed);
		play_spin_sounds();
		if (JackpotMachineAnimation.on_spin_started != null)
		{
			JackpotMachineAnimation.on_spin_started();
		}
		// Because play_lights blends rather than replaces, stopping first keeps the idle clip from
		// mixing into Spinning.
		stop_lights();
		play_lights(SlotMachineLightsType.Spinning);
	}

	/// <summary>
	/// Records the outcome for the next transition_in_double_or_nothing, shows the
	/// double-or-nothing objects and plays the win or loss clip; the matching finished receiver
	/// then reports that result through on_spin_double_or_nothing_finished_event.
	/// </summary>
	public void spin_double_or_nothing(bool will_win)
	{
		m_won_last_double_or_nothing = will_win;
		set_double_or_nothing_visibility(visible: true);
		play_clip((!will_win) ? m_slot_spin_double_or_nothing_loss : m_slot_spin_double_or_nothing_win);
		play_spin_sounds();
	}

	private void play_spin_sounds()
	{
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotSlotStartSFX);
		MonoBehaviourSingleton<Sound>.Instance.play_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop);
	}

	/// <summary>
	/// Each reel stop receiver just plays the stop sound for its reel.
	/// </summary>
	private void on_reel_1_stopped_receiver(int index, GameObject button)
	{
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CasinoSlotReelStop1);
	}

	private void on_reel_2_stopped_receiver(int index, GameObject button)
	{
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CasinoSlotReelStop2);
	}

	private void on_reel_3_stopped_receiver(int index, GameObject button)
	{
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CasinoSlotReelStop3);
	}

	/// <summary>
	/// Marks the layers for swapping on the next spin, ends the spinning loop sound and returns
	/// lights to Idle, then raises on_spin_finished_event.
	/// </summary>
	private void on_spin_finished_receiver(int index, GameObject button)
	{
		m_reset_icons_on_spin = true;
		MonoBehaviourSingleton<Sound>.Instance.stop_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop);
		stop_lights();
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.Idle);
		if (JackpotMachineAnimation.on_spin_finished_event != null)
		{
			JackpotMachineAnimation.on_spin_finished_event();
		}
	}

	/// <summary>
	/// Plays the first end clip whose type matches this spin's end type, at spin speed; with no
	/// match, no end clip plays.
	/// </summary>
	private void on_spin_start_finished_receiver(int index, GameObject button)
	{
		SlotEndAnimationData slotEndAnimationData = Array.Find(m_slot_end_data, (SlotEndAnimationData x) => x.EndType == m_slot_machine_end_type);
		if (slotEndAnimationData != null)
		{
			play_clip(slotEndAnimationData.Clip, SlotSpinSpeed);
		}
	}

	/// <summary>
	/// The row counter is shared by both layers of a column and incremented before reading, so
	/// primary and secondary resets for one column each show the next row in turn.
	/// </summary>
	public void on_primary_icon_0_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(0, ++m_current_rows[0], m_primary_reel_icons[0]);
	}

	public void on_primary_icon_1_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(1, ++m_current_rows[1], m_primary_reel_icons[1]);
	}

	public void on_primary_icon_2_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(2, ++m_current_rows[2], m_primary_reel_icons[2]);
	}

	public void on_secondary_icon_0_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(0, ++m_current_rows[0], m_secondary_reel_icons[0]);
	}

	public void on_secondary_icon_1_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(1, ++m_current_rows[1], m_secondary_reel_icons[1]);
	}

	public void on_secondary_icon_2_reset_receiver(int index, GameObject button)
	{
		set_slot_icon(2, ++m_current_rows[2], m_secondary_reel_icons[2]);
	}

	/// <summary>
	/// Listeners get the result before the win sound plays and the spin loop sound is stopped.
	/// </summary>
	private void on_spin_double_or_nothing_win_finished_receiver(int index, GameObject button)
	{
		if (JackpotMachineAnimation.on_spin_double_or_nothing_finished_event != null)
		{
			JackpotMachineAnimation.on_spin_double_or_nothing_finished_event(obj: true);
		}
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotDoubleOrNothingWin);
		MonoBehaviourSingleton<Sound>.Instance.stop_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop);
	}

	private void on_spin_double_or_nothing_loss_finished_receiver(int index, GameObject button)
	{
		if (JackpotMachineAnimation.on_spin_double_or_nothing_finished_event != null)
		{
			JackpotMachineAnimation.on_spin_double_or_nothing_finished_event(obj: false);
		}
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotDoubleOrNothingLoss);
		MonoBehaviourSingleton<Sound>.Instance.stop_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop);
	}

	/// <summary>
	/// Edits the shared lights materials in place, so the change holds for every renderer using
	/// them until one of the set_lights methods runs again.
	/// </summary>
	public void set_lights_to_default()
	{
		foreach (Material lights_material in m_lights_materials)
		{
			lights_material.mainTexture = m_lights_default_texture;
			lights_material.color = m_lights_default_color;
		}
	}

	public void set_lights_to_free_spins()
	{
		foreach (Material lights_material in m_lights_materials)
		{
			lights_material.mainTexture = m_lights_free_spins_texture;
			lights_material.color = m_lights_free_spins_color;
		}
	}

	/// <summary>
	/// Plays the first configured entry for lights_type and does nothing if there is none. Blend
	/// mixes the clip in without stopping others, so stopping lights first keeps the previous clip
	/// from mixing in. A queued type whose value is not 0 starts after the clip's length in
	/// seconds, through stop_lights and play_lights. That delay ignores Speed, so a 3 s clip at
	/// speed 2 still waits 3 s.
	/// </summary>
	public void play_lights(SlotMachineLightsType lights_type, SlotMachineLightsType queued_lights_type = SlotMachineLightsType.Invalid)
	{
		MachineLightsAnimationData machineLightsAnimationData = m_machine_lights_data.FirstOrDefault((MachineLightsAnimationData x) => x.LightsType == lights_type);
		if (machineLightsAnimationData == null)
		{
			return;
		}
		foreach (AnimationState item in m_lights_animation)
		{
			if (item.clip == machineLightsAnimationData.Clip)
			{
				item.speed = machineLightsAnimationData.Speed;
				if (machineLightsAnimationData.Speed < 0f)
				{
					item.time = item.length;
				}
			}
		}
		m_lights_animation.Blend(machineLightsAnimationData.Clip.name);
		if (machineLightsAnimationData.SoundFX != Sound.SoundFX.None)
		{
			MonoBehaviourSingleton<Sound>.Instance.play_sfx(machineLightsAnimationData.SoundFX);
		}
		if (queued_lights_type != 0)
		{
			GameHelper.wait_to_call(this, delegate
			{
				stop_lights();
				play_lights(queued_lights_type);
			}, machineLightsAnimationData.Clip.length, false);
		}
	}

	public void stop_lights()
	{
		m_lights_animation.Stop();
	}

	/// <summary>
	/// Same steps as play_clip: plays a clip found in m_animation_table, with the same speed and
	/// time rules.
	/// </summary>
	private void play_lights(AnimationClip clip, float? speed = default(float?))
	{
		if (clip == null)
		{
			return;
		}
		Animation value = null;
		if (!m_animation_table.TryGetValue(clip, out value))
		{
			return;
		}
		foreach (AnimationState item in value)
		{
			if (item.clip == clip)
			{
				if (speed.HasValue)
				{
					item.speed = speed.Value;
					if (speed.HasValue && speed.Value < 0f)
					{
						item.time = item.length;
					}
				}
				else
				{
					item.speed = 1f;
					item.time = 0f;
				}
			}
		}
		value.Play(clip.name);
	}

	/// <summary>
	/// Plays a clip on whichever child Animation holds it; a null clip, or one not in
	/// m_animation_table, is ignored. With no speed, the clip restarts at time 0 with speed 1. With
	/// a speed, only the speed changes, and a negative one also moves time to the end so the clip
	/// runs backwards.
	/// </summary>
	private void play_clip(AnimationClip clip, float? speed = default(float?))
	{
		if (clip == null)
		{
			return;
		}
		Animation value = null;
		if (!m_animation_table.TryGetValue(clip, out value))
		{
			return;
		}
		foreach (AnimationState item in value)
		{
			if (item.clip == clip)
			{
				if (speed.HasValue)
				{
					item.speed = speed.Value;
					if (speed.HasValue && speed.Value < 0f)
					{
						item.time = item.length;
					}
				}
				else
				{
					item.speed = 1f;
					item.time = 0f;
				}
			}
		}
		value.Play(clip.name);
	}

	/// <summary>
	/// Swaps sprite and world position between each column's primary and secondary renderers, so
	/// the icons left showing by the last spin take the other layer's place. Column 1 is skipped
	/// when the end type is Anticipation02. Since spin calls this before storing the new end type,
	/// that check sees the previous spin's end type.
	/// </summary>
	private void reset_icon_sprites()
	{
		Sprite[] primary_sprites = new Sprite[SLOT_MACHINE_ICONS_COLUMNS]
		{
			m_primary_reel_icons[0].sprite,
			m_primary_reel_icons[1].sprite,
			m_primary_reel_icons[2].sprite
		};
		Vector3[] primary_positions = new Vector3[SLOT_MACHINE_ICONS_COLUMNS]
		{
			m_primary_reel_icons[0].transform.position,
			m_primary_reel_icons[1].transform.position,
			m_primary_reel_icons[2].transform.position
		};
		for (int i = 0; i < SLOT_MACHINE_ICONS_COLUMNS; i++)
		{
			if (m_slot_machine_end_type != SlotMachineAnimationEndType.Anticipation02 || i != 1)
			{
				m_primary_reel_icons[i].sprite = m_secondary_reel_icons[i].sprite;
				m_secondary_reel_icons[i].sprite = primary_sprites[i];
				m_primary_reel_icons[i].transform.position = m_secondary_reel_icons[i].transform.position;
				m_secondary_reel_icons[i].transform.position = primary_positions[i];
			}
		}
		m_reset_icons_on_spin = false;
	}

	/// <summary>
	/// Writes grid cell [column, row] into the renderer; an index pair rejected by the grid check,
	/// or a null renderer, leaves the sprite unchanged.
	/// </summary>
	private void set_slot_icon(int column, int row, SpriteRenderer renderer)
	{
		if (!m_slot_machine_icons.is_index_valid_multi_dimensional(column, row))
		{
			return;
		}
		if (renderer == null)
		{
			return;
		}
		renderer.sprite = m_slot_machine_icons[column, row].Sprite;
	}

	/// <summary>
	/// The standard spin objects and the double-or-nothing objects are set opposite each other, so
	/// only one set is active.
	/// </summary>
	private void set_double_or_nothing_visibility(bool visible)
	{
		Array.ForEach(m_spin_game_objects, delegate(GameObject x)
		{
			x.SetActive(!visible);
		});
		Array.ForEach(m_double_or_nothing_spin_game_objects, delegate(GameObject x)
		{
			x.SetActive(visible);
		});
	}

	/// <summary>
	/// Only a bonus of more than 3 coins triggers lights: 4 plays CelebrationSmall, 3 does nothing.
	/// </summary>
	private void on_multicoin_bonus_listener(int coins)
	{
		if (coins > 3)
		{
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationSmall);
		}
	}

	private void on_level_change_listener(int new_level, int old_level)
	{
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge);
	}

	/// <summary>
	/// Plays the large celebration only on the move from the Welcome screen to Main.
	/// </summary>
	private void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
	{
		if (old_screen == ScreenType.Welcome && new_screen == ScreenType.Main)
		{
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge);
		}
	}
}
