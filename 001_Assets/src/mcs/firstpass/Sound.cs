/*
 * Central audio player: Awake maps each SoundFX value to an inspector-assigned clip, and callers
 * then ask for effects or music by that value. Short effects play through the component's own
 * AudioSource with PlayOneShot. Looping effects each take a pooled child AudioSource, which is
 * tagged with the effect using it. Music runs on a separate source whose volume is animated by
 * coroutines, and those coroutines also drive a MusicState. Awake must run before any other member
 * is used, because it builds the channel list and sound table that every play, stop and volume
 * call reads. The master volume is saved in PlayerPrefs and pushed onto every source whenever it
 * is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The required component is the shared one-shot source that Awake fetches with GetComponent, so
/// that lookup always finds a source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviourSingleton<Sound>
{
	/// <summary>
	/// Per-effect record pairing the clip with the time it was last started by play_sfx; is_playing
	/// reads both to suppress overlapping repeats.
	/// </summary>
	private class SoundData
	{
		/// <summary>
		/// Starting LastPlayTime at minus the clip length makes LastPlayTime + length equal 0, so
		/// is_playing's time test starts out false: for a 2 s clip, Time.time 0 &lt; -2 + 2 fails.
		/// A null clip leaves LastPlayTime at 0.
		/// </summary>
		public SoundData(AudioClip clip)
		{
			Clip = clip;
			if (clip != null)
			{
				LastPlayTime = -clip.length;
			}
		}

		public AudioClip Clip { get; private set; }
		public float LastPlayTime { get; set; }
	}

	[Serializable]
	public class SerializableSoundData
	{
		/// <summary>
		/// True only with at least one candidate effect and a volume above zero. play_sfx does not
		/// test this, so callers must check it themselves.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return (PossibleSoundTypes.Count > 0) && (Volume > 0.0f);
			}
		}

		/// <summary>
		/// Each read calls get_random_entry on the list, so two reads in a row may return different
		/// effects.
		/// </summary>
		public SoundFX SoundFX
		{
			get
			{
				return PossibleSoundTypes.get_random_entry();
			}
		}

		public List<SoundFX> PossibleSoundTypes = new List<SoundFX>();
		/// <summary>
		/// Used as the PlayOneShot scale for one-shots, or multiplied by MasterVolume for looping
		/// effects.
		/// </summary>
		public float Volume = 1.0f;
		public float Delay = 0.0f;
		/// <summary>
		/// Chooses between play_sfx and play_sfx_looping in play_sfx(SerializableSoundData).
		/// </summary>
		public bool IsLooping = false;
	}

	[Serializable]
	public class SerializableMusicData
	{
		public bool IsValid
		{
			get
			{
				// SoundFX.None, the default, counts as no music.
				return (Music != SoundFX.None) && (Volume > 0.0f);
			}
		}

		public SoundFX Music = SoundFX.None;
		/// <summary>
		/// Only makes the track start from silence when music is stopped or paused. Otherwise it
		/// just stretches the move to the target volume over the fade-in duration.
		/// </summary>
		public bool FadeIn = true;
		public float Volume = 1.0f;
		public float Delay = 0.0f;
		public bool Loop = true;
	}

	/// <summary>
	/// None (-1) is the sentinel that marks a free channel and an empty music request. Every other
	/// value needs a matching Add in setup_audio_array, or play calls for it silently do nothing.
	/// </summary>
	public enum SoundFX
	{
		Sell,
		LevelUp,
		MaxCoinsPlaced,
		CannotSell,
		CollectionRelocked,
		CollectionUnlocked,
		TierUpgrade,
		CannotActivate,
		CoinDrop1,
		CoinDrop2,
		CoinDrop3,
		CoinLandingA,
		CoinLandingB,
		CoinLandingC,
		CoinSideDrop,
		GiantCoinLanding,
		GiftCoinLanding,
		ManyCoinsClanging,
		Barriers,
		CreateSpecialCoin,
		GiantCoinFalling,
		NewPrizeAppears,
		CoinRegenerating,
		PrizeReceived,
		GutterPrize,
		CoinGift,
		PrizeBox,
		CoinBox,
		ReelSpin,
		Ambient,
		LeverPulled,
		ShakeButtonPressed,
		MenuPip,
		UnlockChipDozer,
		CasinoBarriers,
		CasinoChipGuttered,
		CasinoChipLanded1,
		CasinoChipLanded2,
		CasinoChipLanded3,
		CasinoChipReceived1,
		CasinoChipReceived2,
		CasinoChipReceived3,
		CasinoCoinGuttered,
		CasinoCoinLanded1,
		CasinoCoinLanded2,
		CasinoCoinLanded3,
		CasinoCoinReceived1,
		CasinoCoinReceived2,
		CasinoCoinReceived3,
		CasinoGiantChipLanded,
		CasinoGiftChipLanded,
		CasinoManyChipsClanging,
		CasinoManyCoinsClanging,
		CasinoChanceChipStart,
		CasinoChanceChipTick1,
		CasinoChanceChipTick2,
		CasinoChanceChipTick3,
		CasinoChanceChipTick4,
		CasinoChanceChipTick5,
		CasinoChanceChipFlyoff,
		CasinoSlotLeverDown,
		CasinoSlotLeverUp,
		CasinoSlotMusicStart,
		CasinoSlotReelStop1,
		CasinoSlotReelStop2,
		CasinoSlotReelStop3,
		CasinoSlotSpinningLoop,
		CasinoSlotWinning,
		WaterSplash,
		JackpotLetter,
		NeonLightsLarge,
		NeonLightsMedium,
		NeonLightsSmall,
		JackpotSlotStartSFX,
		JackpotSlotLetdown,
		JackpotBigWin,
		JackpotFireworks,
		JackpotDoubleOrNothingWin,
		JackpotDoubleOrNothingLoss,
		JackpotDoubleOrNothingPrompt,
		HauntedBackground,
		HauntedFullMoonTransitionIn,
		HauntedFullMoonTransitionOut,
		HauntedNormalGutter,
		HauntedRareGutter,
		HauntedWelcomeBack,
		HauntedNormalCollect,
		HauntedRareCollect,
		HauntedRareSpawn,
		HauntedShakeEffect,
		GhostHuntIntro,
		GhostHuntBackground,
		GhostHuntWindowOpen,
		GhostHuntWindowClose,
		GhostHuntWindowRattle,
		GhostHuntGhostIdle,
		GhostHuntGhostCaught1,
		GhostHuntGhostCaught2,
		GhostHuntGhostCaught3,
		GhostHuntGhostCaught4,
		GhostHuntGhostTaunt,
		GhostHuntGhostCollection,
		GhostHuntShuffle,
		GhostHuntChestLevelUp,
		GhostHuntLowLevelChestOpen,
		GhostHuntMaxLevelChestOpen,
		GhostHuntChestSpawn,
		GhostHuntRewardSequence,
		BarriersDown,
		SpinWheelSpin,
		None = -1
	}

	[SerializeField]
	private AudioSource m_audio_channel_prefab;
	[SerializeField]
	private int m_initial_audio_channels = 3;
	[SerializeField]
	private AudioSource m_music_source;
	[SerializeField]
	private AnimationCurve m_music_fade_in_curve;
	[SerializeField]
	private float m_music_fade_in_duration;
	[SerializeField]
	private AnimationCurve m_music_fade_out_curve;
	[SerializeField]
	private float m_music_fade_out_duration;
	[Range(0.0f, 1.0f)]
	[SerializeField]
	private float m_music_ducked_modifier;
	[SerializeField]
	private AnimationCurve m_music_ducking_curve;
	[SerializeField]
	private float m_music_ducking_duration;
	[SerializeField]
	private AnimationCurve m_music_lifting_curve;
	[SerializeField]
	private float m_music_lifting_duration;
	[SerializeField]
	private AnimationCurve m_looping_fx_fade_out_curve;
	/// <summary>
	/// Length of fade_out_coroutine in seconds; zero or less makes that coroutine stop the source
	/// at once.
	/// </summary>
	[SerializeField]
	private float m_looping_fx_fade_out_duration;
	/// <summary>
	/// Clips below are assigned in the inspector, and setup_audio_array pairs each one with its
	/// SoundFX value; a clip left empty makes its effect a no-op.
	/// </summary>
	[SerializeField]
	private AudioClip m_coin_drop_1;
	[SerializeField]
	private AudioClip m_coin_drop_2;
	[SerializeField]
	private AudioClip m_coin_drop_3;
	[SerializeField]
	private AudioClip m_sell;
	[SerializeField]
	private AudioClip m_barriers;
	[SerializeField]
	private AudioClip m_barriers_down;
	[SerializeField]
	private AudioClip m_spin_wheel_spin;
	[SerializeField]
	private AudioClip m_create_special_coin;
	[SerializeField]
	private AudioClip m_coin_guttered;
	[SerializeField]
	private AudioClip m_giant_coin_falling;
	[SerializeField]
	private AudioClip m_giant_coin_landing;
	[SerializeField]
	private AudioClip m_gift_coin_landing;
	[SerializeField]
	private AudioClip m_new_coin_landing_a;
	[SerializeField]
	private AudioClip m_new_coin_landing_b;
	[SerializeField]
	private AudioClip m_new_coin_landing_c;
	[SerializeField]
	private AudioClip m_many_coins_clanging;
	[SerializeField]
	private AudioClip m_max_coins_placed;
	[SerializeField]
	private AudioClip m_new_prize_appears;
	[SerializeField]
	private AudioClip m_cant_sell;
	[SerializeField]
	private AudioClip m_coin_regenerating;
	[SerializeField]
	private AudioClip m_prize_received;
	[SerializeField]
	private AudioClip m_collection_unlocked;
	[SerializeField]
	private AudioClip m_collection_relocked;
	[SerializeField]
	private AudioClip m_prize_guttered;
	[SerializeField]
	private AudioClip m_coin_gift;
	[SerializeField]
	private AudioClip m_level_up;
	[SerializeField]
	private AudioClip m_tier_upgrade;
	[SerializeField]
	private AudioClip m_prize_box;
	[SerializeField]
	private AudioClip m_coin_box;
	[SerializeField]
	private AudioClip m_reel_spin;
	[SerializeField]
	private AudioClip m_cannot_activate;
	[SerializeField]
	private AudioClip m_menu_pip;
	[SerializeField]
	private AudioClip m_unlock_chip_dozer;
	[SerializeField]
	private AudioClip m_ambient;
	[SerializeField]
	private AudioClip m_lever_pulled;
	[SerializeField]
	private AudioClip m_shake_button_pressed;

    [SerializeField]
    private AudioClip m_casino_barriers; 
    [SerializeField]
    private AudioClip m_casino_chip_guttered;
    [SerializeField]
    private AudioClip m_casino_chip_landed_1;
    [SerializeField]
    private AudioClip m_casino_chip_landed_2;
    [SerializeField]
    private AudioClip m_casino_chip_landed_3;
    [SerializeField]
    private AudioClip m_casino_chip_received_1;
    [SerializeField]
    private AudioClip m_casino_chip_received_2;
    [SerializeField]
    private AudioClip m_casino_chip_received_3;
    [SerializeField]
    private AudioClip m_casino_coin_guttered;
    [SerializeField]
    private AudioClip m_casino_coin_landed_1;
    [SerializeField]
    private AudioClip m_casino_coin_landed_2;
    [SerializeField]
    private AudioClip m_casino_coin_landed_3;
    [SerializeField]
    private AudioClip m_casino_coin_received_1;
    [SerializeField]
    private AudioClip m_casino_coin_received_2;
    [SerializeField]
    private AudioClip m_casino_coin_received_3; 
    [SerializeField]
    private AudioClip m_casino_giant_chip_landed;
    [SerializeField]
    private AudioClip m_casino_gift_chip_landed;
    [SerializeField]
    private AudioClip m_casino_many_chips_clanging;
    [SerializeField]
    private AudioClip m_casino_many_coins_clanging; 
    [SerializeField]
    private AudioClip m_casino_chance_chip_start;
    [SerializeField]
    private AudioClip m_casino_chance_chip_tick_1;
    [SerializeField]
    private AudioClip m_casino_chance_chip_tick_2;
    [SerializeField]
    private AudioClip m_casino_chance_chip_tick_3;
    [SerializeField]
    private AudioClip m_casino_chance_chip_tick_4;
    [SerializeField]
    private AudioClip m_casino_chance_chip_tick_5;
    [SerializeField]
    private AudioClip m_casino_chance_chip_flyoff;
    [SerializeField]
    private AudioClip m_casino_slot_lever_down;
    [SerializeField]
    private AudioClip m_casino_slot_lever_up;
    [SerializeField]
    private AudioClip m_casino_slot_music_start;
    [SerializeField]
    private AudioClip m_casino_slot_reel_stop_1;
    [SerializeField]
    private AudioClip m_casino_slot_reel_stop_2;
    [SerializeField]
    private AudioClip m_casino_slot_reel_stop_3;
    [SerializeField]
    private AudioClip m_casino_slot_spinning_loop;
    [SerializeField]
    private AudioClip m_casino_slot_winning;
    [SerializeField]
    private AudioClip m_water_splash;
    [SerializeField]
    private AudioClip m_jackpot_letter;
    [SerializeField]
    private AudioClip m_neon_lights_large;
    [SerializeField]
    private AudioClip m_neon_lights_medium;
    [SerializeField]
    private AudioClip m_neon_lights_small;
    [SerializeField]
    private AudioClip m_jackpot_slot_start_sfx;
    [SerializeField]
    private AudioClip m_jackpot_slot_normal_loss;
    [SerializeField]
    private AudioClip m_jackpot_big_win;
    [SerializeField]
    private AudioClip m_jackpot_fireworks;
    [SerializeField]
    private AudioClip m_double_or_nothing_loss;
    [SerializeField]
    private AudioClip m_double_or_nothing_win;
    [SerializeField]
    private AudioClip m_double_or_nothing_prompt;
    [SerializeField]
    private AudioClip m_haunted_background;
    [SerializeField]
    private AudioClip m_haunted_full_moon_transition_in;
    [SerializeField]
    private AudioClip m_haunted_full_moon_transition_out;
    [SerializeField]
    private AudioClip m_haunted_normal_gutter;
    [SerializeField]
    private AudioClip m_haunted_rare_gutter;
    [SerializeField]
    private AudioClip m_haunted_welcome_back;
    [SerializeField]
    private AudioClip m_haunted_normal_collect;
    [SerializeField]
    private AudioClip m_haunted_rare_collect;
    [SerializeField]
    private AudioClip m_haunted_rare_spawn;
    [SerializeField]
    private AudioClip m_haunted_shake_effect;
    [SerializeField]
    private AudioClip m_ghost_hunt_intro;
    [SerializeField]
    private AudioClip m_ghost_hunt_background;
    [SerializeField]
    private AudioClip m_ghost_hunt_window_open;
    [SerializeField]
    private AudioClip m_ghost_hunt_window_close;
    [SerializeField]
    private AudioClip m_ghost_hunt_window_rattle;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_idle;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_caught_1;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_caught_2;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_caught_3;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_caught_4;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_taunt;
    [SerializeField]
    private AudioClip m_ghost_hunt_ghost_collection;
    [SerializeField]
    private AudioClip m_ghost_hunt_shuffle;
    [SerializeField]
    private AudioClip m_ghost_hunt_chest_level_up;
    [SerializeField]
    private AudioClip m_ghost_hunt_low_level_chest_open;
    [SerializeField]
    private AudioClip m_ghost_hunt_max_level_chest_open;
    [SerializeField]
    private AudioClip m_ghost_hunt_chest_spawn;
    [SerializeField]
    private AudioClip m_ghost_hunt_reward_sequence; 

    /// <summary>
    /// Built by setup_audio_array; every lookup uses TryGetValue, so a missing key or a null clip
    /// is treated as nothing to play.
    /// </summary>
    private Dictionary<SoundFX, SoundData> m_sounds;
	/// <summary>
	/// Pool of looping channels: First is the source, and Second is the effect currently using it,
	/// or None when free. Awake assigns a new list each time it runs.
	/// </summary>
	private static List<Utility.Pair<AudioSource, SoundFX>> s_audio_channels;
	/// <summary>
	/// Shared source for one-shot effects; PlayOneShot lets several clips overlap on it.
	/// </summary>
	private static AudioSource s_audio_source = null;

	/// <summary>
	/// Mirror of the last value written through MasterVolume.
	/// </summary>
	private float m_volume;

	/// <summary>
	/// Written only by transition_music_coroutine; duck, lift, pause and stop read it to decide
	/// whether to act.
	/// </summary>
	private MusicState m_music_state;
	/// <summary>
	/// Counter bumped by each music transition. A running transition quits as soon as it sees a
	/// newer value, so the latest request wins.
	/// </summary>
	private int m_music_transition_coroutine_id;

	/// <summary>
	/// Setting the volume writes it to the one-shot source, the music source and every pooled
	/// channel, then saves it to PlayerPrefs. It reads s_audio_source, so it must not run before
	/// Awake.
	/// </summary>
	public float MasterVolume
	{
		get
		{
			return m_volume;
		}

		set
		{
			s_audio_source.volume = value;
			if (m_music_source != null)
			{
				m_music_source.volume = value;
			}

			foreach (Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
			{
				channel_pair.First.volume = value;
			}

			PlayerPrefs.SetFloat(MASTER_VOLUME_PLAYER_PREF, value);
			m_volume = value;
		}
	}

	public MusicState MusicState
	{
		get
		{
			return m_music_state;
		}
	}

	void Awake() 
	{
		// Registers this component as the singleton before anything else can ask for it.
		MonoBehaviourSingleton<Sound>.Instance = this;
		s_audio_source = GetComponent<AudioSource>();
		// The list capacity matches the initial channel count, so the loop below fills it without
		// regrowing.
		s_audio_channels = new List<Utility.Pair<AudioSource, SoundFX>>(m_initial_audio_channels);

		for (int i = 0; i < m_initial_audio_channels; ++i)
		{
			create_audio_source();
		}

		// Channels and the sound table must exist before load_saved_volume_level, because the
		// MasterVolume setter loops over the channels.
		setup_audio_array();
		load_saved_volume_level();
    }

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (s_audio_source == null)
		{
			Debug.LogError("s_audio_source not hooked up.", this);
		}

		int enum_count = System.Enum.GetValues(typeof(SoundFX)).Length - 1;  // don't count the sentinel value
		// The count can only fall short, because adding a key twice in setup_audio_array throws. A
		// shortfall means some SoundFX value has no entry.
		if (m_sounds.Count != enum_count)
		{
			Debug.LogError(string.Format("m_sounds.Count = {0}, but SoundFX enum has {1} entries!", m_sounds.Count, enum_count), this);
		}
	}

	private const string SOUND_ENABLED_LEGACY_PLAYER_PREF = "sound_onoff";
	private const string VOLUME_LEGACY_PLAYER_PREF = "volume";
	private const string MASTER_VOLUME_PLAYER_PREF = "volume2";
	/// <summary>
	/// Legacy volume was stored as an integer; multiplying by this turns 7 into 0.7.
	/// </summary>
	private const float LEGACY_VOLUME_SETTING_SCALE = 0.1f;

	/// <summary>
	/// Starting volume on devices when nothing is saved; the editor uses m_default_editor_volume
	/// instead.
	/// </summary>
	private const float DEFAULT_VOLUME_LEVEL = 0.7f;

	[SerializeField]
	private float m_default_editor_volume = 0.1f;

	// Converts the legacy sound player prefs into the master volume setting
	void update_legacy_values()
	{
		// A legacy off flag (0) becomes a master volume of 0. The key is deleted either way so the
		// conversion runs only once.
		if (PlayerPrefs.HasKey(SOUND_ENABLED_LEGACY_PLAYER_PREF))
		{
			if (PlayerPrefs.GetInt(SOUND_ENABLED_LEGACY_PLAYER_PREF, 1) == 0)
			{
				PlayerPrefs.SetFloat(MASTER_VOLUME_PLAYER_PREF, 0.0f);
			}
			PlayerPrefs.DeleteKey(SOUND_ENABLED_LEGACY_PLAYER_PREF);
		}

		// Runs after the flag check, so when both legacy keys exist, the scaled volume written
		// here replaces the 0 written above.
		if (PlayerPrefs.HasKey(VOLUME_LEGACY_PLAYER_PREF))
		{
			PlayerPrefs.SetFloat(MASTER_VOLUME_PLAYER_PREF, PlayerPrefs.GetInt(VOLUME_LEGACY_PLAYER_PREF) * LEGACY_VOLUME_SETTING_SCALE);
			PlayerPrefs.DeleteKey(VOLUME_LEGACY_PLAYER_PREF);
		}
	}

	void load_saved_volume_level()
	{
		update_legacy_values();
		// Goes through the MasterVolume setter, which applies the value to all sources and writes
		// it back to PlayerPrefs.
		MasterVolume = PlayerPrefs.GetFloat(MASTER_VOLUME_PLAYER_PREF, Application.isEditor ? m_default_editor_volume : DEFAULT_VOLUME_LEVEL);
	}

	/// <summary>
	/// Clones the channel prefab, parents it under this object and appends it as free. The new
	/// entry is always last, which play_sfx_looping relies on.
	/// </summary>
	void create_audio_source()
	{
		AudioSource new_channel = Instantiate<AudioSource>(m_audio_channel_prefab);
		Utility.add_child_to_parent(new_channel.gameObject, gameObject);
		s_audio_channels.Add(new Utility.Pair<AudioSource, SoundFX>(new_channel, SoundFX.None));
	}

	void setup_audio_array()
	{
		// A new dictionary on each call. Add throws on a duplicate key, so each SoundFX may appear
		// only once below.
		m_sounds = new Dictionary<SoundFX,SoundData>();

		m_sounds.Add(SoundFX.Sell,           new SoundData(m_sell));
		m_sounds.Add(SoundFX.LevelUp,        new SoundData(m_level_up));
		m_sounds.Add(SoundFX.MaxCoinsPlaced, new SoundData(m_max_coins_placed));
		m_sounds.Add(SoundFX.CannotSell,     new SoundData(m_cant_sell));
		m_sounds.Add(SoundFX.CollectionRelocked,     new SoundData(m_collection_relocked));
		m_sounds.Add(SoundFX.CollectionUnlocked,     new SoundData(m_collection_unlocked));
		m_sounds.Add(SoundFX.TierUpgrade,            new SoundData(m_tier_upgrade));
		m_sounds.Add(SoundFX.CannotActivate,         new SoundData(m_cannot_activate));

		m_sounds.Add(SoundFX.CoinDrop1, new SoundData(m_coin_drop_1));
		m_sounds.Add(SoundFX.CoinDrop2, new SoundData(m_coin_drop_2));
		m_sounds.Add(SoundFX.CoinDrop3, new SoundData(m_coin_drop_3));

		m_sounds.Add(SoundFX.CoinLandingA,    new SoundData(m_new_coin_landing_a));
		m_sounds.Add(SoundFX.CoinLandingB,    new SoundData(m_new_coin_landing_b));
		m_sounds.Add(SoundFX.CoinLandingC,    new SoundData(m_new_coin_landing_c));
		// Some effects pair with a differently named field: CoinSideDrop uses m_coin_guttered and
		// GutterPrize uses m_prize_guttered.
		m_sounds.Add(SoundFX.CoinSideDrop,    new SoundData(m_coin_guttered));
        m_sounds.Add(SoundFX.GiantCoinLanding,    new SoundData(m_giant_coin_landing));
        m_sounds.Add(SoundFX.GiftCoinLanding, new SoundData(m_gift_coin_landing));
		m_sounds.Add(SoundFX.ManyCoinsClanging,   new SoundData(m_many_coins_clanging));
		m_sounds.Add(SoundFX.Barriers,         new SoundData(m_barriers));
		m_sounds.Add(SoundFX.CreateSpecialCoin,   new SoundData(m_create_special_coin));
		m_sounds.Add(SoundFX.GiantCoinFalling,       new SoundData(m_giant_coin_falling));
		m_sounds.Add(SoundFX.NewPrizeAppears,    new SoundData(m_new_prize_appears));
		m_sounds.Add(SoundFX.CoinRegenerating,    new SoundData(m_coin_regenerating));
		m_sounds.Add(SoundFX.PrizeReceived,     new SoundData(m_prize_received));
		m_sounds.Add(SoundFX.GutterPrize,     new SoundData(m_prize_guttered));
		m_sounds.Add(SoundFX.CoinGift,  new SoundData(m_coin_gift));
		m_sounds.Add(SoundFX.PrizeBox,        new SoundData(m_prize_box));
		m_sounds.Add(SoundFX.CoinBox,       new SoundData(m_coin_box));

		m_sounds.Add(SoundFX.ReelSpin,			  new SoundData(m_reel_spin));

		m_sounds.Add(SoundFX.Ambient,			  new SoundData(m_ambient));

		m_sounds.Add(SoundFX.LeverPulled,		  new SoundData(m_lever_pulled));
		m_sounds.Add(SoundFX.ShakeButtonPressed,  new SoundData(m_shake_button_pressed));
		m_sounds.Add(SoundFX.MenuPip,  new SoundData(m_menu_pip));

		m_sounds.Add(SoundFX.UnlockChipDozer,  new SoundData(m_unlock_chip_dozer));

        m_sounds.Add(SoundFX.CasinoBarriers, new SoundData(m_casino_barriers));
        m_sounds.Add(SoundFX.CasinoChipGuttered, new SoundData(m_casino_chip_guttered));
        m_sounds.Add(SoundFX.CasinoChipLanded1, new SoundData(m_casino_chip_landed_1));
        m_sounds.Add(SoundFX.CasinoChipLanded2, new SoundData(m_casino_chip_landed_2));
        m_sounds.Add(SoundFX.CasinoChipLanded3, new SoundData(m_casino_chip_landed_3));
        m_sounds.Add(SoundFX.CasinoChipReceived1, new SoundData(m_casino_chip_received_1));
        m_sounds.Add(SoundFX.CasinoChipReceived2, new SoundData(m_casino_chip_received_2));
        m_sounds.Add(SoundFX.CasinoChipReceived3, new SoundData(m_casino_chip_received_3));
        m_sounds.Add(SoundFX.CasinoCoinGuttered, new SoundData(m_casino_coin_guttered));
        m_sounds.Add(SoundFX.CasinoCoinLanded1, new SoundData(m_casino_coin_landed_1));
        m_sounds.Add(SoundFX.CasinoCoinLanded2, new SoundData(m_casino_coin_landed_2));
        m_sounds.Add(SoundFX.CasinoCoinLanded3, new SoundData(m_casino_coin_landed_3));
        m_sounds.Add(SoundFX.CasinoCoinReceived1, new SoundData(m_casino_coin_received_1));
        m_sounds.Add(SoundFX.CasinoCoinReceived2, new SoundData(m_casino_coin_received_2));
        m_sounds.Add(SoundFX.CasinoCoinReceived3, new SoundData(m_casino_coin_received_3));
        m_sounds.Add(SoundFX.CasinoGiantChipLanded, new SoundData(m_casino_giant_chip_landed));
        m_sounds.Add(SoundFX.CasinoGiftChipLanded, new SoundData(m_casino_gift_chip_landed));
        m_sounds.Add(SoundFX.CasinoManyChipsClanging, new SoundData(m_casino_many_chips_clanging));
        m_sounds.Add(SoundFX.CasinoManyCoinsClanging, new SoundData(m_casino_many_coins_clanging));
        m_sounds.Add(SoundFX.CasinoChanceChipStart, new SoundData(m_casino_chance_chip_start));
        m_sounds.Add(SoundFX.CasinoChanceChipTick1, new SoundData(m_casino_chance_chip_tick_1));
        m_sounds.Add(SoundFX.CasinoChanceChipTick2, new SoundData(m_casino_chance_chip_tick_2));
        m_sounds.Add(SoundFX.CasinoChanceChipTick3, new SoundData(m_casino_chance_chip_tick_3));
        m_sounds.Add(SoundFX.CasinoChanceChipTick4, new SoundData(m_casino_chance_chip_tick_4));
        m_sounds.Add(SoundFX.CasinoChanceChipTick5, new SoundData(m_casino_chance_chip_tick_5));
        m_sounds.Add(SoundFX.CasinoChanceChipFlyoff, new SoundData(m_casino_chance_chip_flyoff));
        m_sounds.Add(SoundFX.CasinoSlotLeverDown, new SoundData(m_casino_slot_lever_down));
        m_sounds.Add(SoundFX.CasinoSlotLeverUp, new SoundData(m_casino_slot_lever_up));
        m_sounds.Add(SoundFX.CasinoSlotMusicStart, new SoundData(m_casino_slot_music_start));
        m_sounds.Add(SoundFX.CasinoSlotReelStop1, new SoundData(m_casino_slot_reel_stop_1));
        m_sounds.Add(SoundFX.CasinoSlotReelStop2, new SoundData(m_casino_slot_reel_stop_2));
        m_sounds.Add(SoundFX.CasinoSlotReelStop3, new SoundData(m_casino_slot_reel_stop_3));
        m_sounds.Add(SoundFX.CasinoSlotSpinningLoop, new SoundData(m_casino_slot_spinning_loop));
        m_sounds.Add(SoundFX.CasinoSlotWinning, new SoundData(m_casino_slot_winning));
        m_sounds.Add(SoundFX.WaterSplash, new SoundData(m_water_splash));
        m_sounds.Add(SoundFX.JackpotLetter, new SoundData(m_jackpot_letter));
        m_sounds.Add(SoundFX.NeonLightsLarge, new SoundData(m_neon_lights_large));
        m_sounds.Add(SoundFX.NeonLightsMedium, new SoundData(m_neon_lights_medium));
        m_sounds.Add(SoundFX.NeonLightsSmall, new SoundData(m_neon_lights_small));
        m_sounds.Add(SoundFX.JackpotSlotStartSFX, new SoundData(m_jackpot_slot_start_sfx));
        // JackpotSlotLetdown plays the m_jackpot_slot_normal_loss clip.
        m_sounds.Add(SoundFX.JackpotSlotLetdown, new SoundData(m_jackpot_slot_normal_loss));
        m_sounds.Add(SoundFX.JackpotBigWin, new SoundData(m_jackpot_big_win));
        m_sounds.Add(SoundFX.JackpotFireworks, new SoundData(m_jackpot_fireworks));
        m_sounds.Add(SoundFX.JackpotDoubleOrNothingWin, new SoundData(m_double_or_nothing_win));
        m_sounds.Add(SoundFX.JackpotDoubleOrNothingLoss, new SoundData(m_double_or_nothing_loss));
        m_sounds.Add(SoundFX.JackpotDoubleOrNothingPrompt, new SoundData(m_double_or_nothing_prompt));

        m_sounds.Add(SoundFX.HauntedBackground, new SoundData(m_haunted_background));
        m_sounds.Add(SoundFX.HauntedFullMoonTransitionIn, new SoundData(m_haunted_full_moon_transition_in));
        m_sounds.Add(SoundFX.HauntedFullMoonTransitionOut, new SoundData(m_haunted_full_moon_transition_out));
        m_sounds.Add(SoundFX.HauntedNormalGutter, new SoundData(m_haunted_normal_gutter));
        m_sounds.Add(SoundFX.HauntedRareGutter, new SoundData(m_haunted_rare_gutter));
        m_sounds.Add(SoundFX.HauntedWelcomeBack, new SoundData(m_haunted_welcome_back));
        m_sounds.Add(SoundFX.HauntedNormalCollect, new SoundData(m_haunted_normal_collect));
        m_sounds.Add(SoundFX.HauntedRareCollect, new SoundData(m_haunted_rare_collect));
        m_sounds.Add(SoundFX.HauntedRareSpawn, new SoundData(m_haunted_rare_spawn));
        m_sounds.Add(SoundFX.HauntedShakeEffect, new SoundData(m_haunted_shake_effect));

        m_sounds.Add(SoundFX.GhostHuntIntro, new SoundData(m_ghost_hunt_intro));
        m_sounds.Add(SoundFX.GhostHuntBackground, new SoundData(m_ghost_hunt_background));
        m_sounds.Add(SoundFX.GhostHuntWindowOpen, new SoundData(m_ghost_hunt_window_open));
        m_sounds.Add(SoundFX.GhostHuntWindowClose, new SoundData(m_ghost_hunt_window_close));
        m_sounds.Add(SoundFX.GhostHuntWindowRattle, new SoundData(m_ghost_hunt_window_rattle));
        m_sounds.Add(SoundFX.GhostHuntGhostIdle, new SoundData(m_ghost_hunt_ghost_idle));
        m_sounds.Add(SoundFX.GhostHuntGhostCaught1, new SoundData(m_ghost_hunt_ghost_caught_1));
        m_sounds.Add(SoundFX.GhostHuntGhostCaught2, new SoundData(m_ghost_hunt_ghost_caught_2));
        m_sounds.Add(SoundFX.GhostHuntGhostCaught3, new SoundData(m_ghost_hunt_ghost_caught_3));
        m_sounds.Add(SoundFX.GhostHuntGhostCaught4, new SoundData(m_ghost_hunt_ghost_caught_4));
        m_sounds.Add(SoundFX.GhostHuntGhostTaunt, new SoundData(m_ghost_hunt_ghost_taunt));
        m_sounds.Add(SoundFX.GhostHuntGhostCollection, new SoundData(m_ghost_hunt_ghost_collection));
        m_sounds.Add(SoundFX.GhostHuntShuffle, new SoundData(m_ghost_hunt_shuffle));
        m_sounds.Add(SoundFX.GhostHuntChestLevelUp, new SoundData(m_ghost_hunt_chest_level_up));
        m_sounds.Add(SoundFX.GhostHuntLowLevelChestOpen, new SoundData(m_ghost_hunt_low_level_chest_open));
        m_sounds.Add(SoundFX.GhostHuntMaxLevelChestOpen, new SoundData(m_ghost_hunt_max_level_chest_open));
        m_sounds.Add(SoundFX.GhostHuntChestSpawn, new SoundData(m_ghost_hunt_chest_spawn));
        m_sounds.Add(SoundFX.GhostHuntRewardSequence, new SoundData(m_ghost_hunt_reward_sequence)); 

        m_sounds.Add(SoundFX.BarriersDown, new SoundData(m_barriers_down));
        m_sounds.Add(SoundFX.SpinWheelSpin, new SoundData(m_spin_wheel_spin));
    }

    /// <summary>
    /// Reads SoundFX once, so the randomly chosen effect is fixed for this call, then routes on
    /// IsLooping.
    /// </summary>
    public void play_sfx(SerializableSoundData sound_data, bool stop_all = false)
	{
		if (!sound_data.IsLooping)
        {
			play_sfx(sound_data.SoundFX, sound_data.Delay, sound_data.Volume, stop_all);
        }
        else
        {
            play_sfx_looping(sound_data.SoundFX, sound_data.Delay, sound_data.Volume, stop_all);
        }
    }

	/// <summary>
	/// Plays a one-shot on the shared source, skipping unknown or null clips, a muted master
	/// volume, and effects still inside their last play window.
	/// </summary>
	public void play_sfx(SoundFX sound_to_play, float delay = 0.0f, float volume = 1.0f, bool stop_all = false) 
	{
		SoundData sound_data;
		if (m_sounds.TryGetValue(sound_to_play, out sound_data) && (sound_data.Clip != null))
		{
			// Muted requests return before LastPlayTime is touched, so they leave no play window
			// behind.
			if (Mathf.Approximately(MasterVolume, 0.0f))
			{
				return;
			}

			if (delay > 0.0f)
			{
				// Re-calls itself with zero delay, so every check, including mute and is_playing,
				// runs again when the timer fires.
				GameHelper.wait_to_call(this, () => { play_sfx(sound_to_play, 0.0f, volume, stop_all); }, delay);
            }
			else if (!is_playing(sound_to_play))
            {
				if(stop_all)
				{
					// Stops only earlier one-shots on the shared source; looping channels keep
					// playing.
					s_audio_source.Stop();
				}
				s_audio_source.PlayOneShot(sound_data.Clip, volume);
				// Recorded so is_playing can see this one-shot, which no channel tracks.
				sound_data.LastPlayTime = Time.time;
			}
		}
	}

	/// <summary>
	/// Plays an effect on its own looping channel at MasterVolume times volume_scale, reusing a
	/// free channel or adding one.
	/// </summary>
	public void play_sfx_looping(SoundFX sound_to_play, float delay = 0.0f, float volume_scale = 1.0f, bool stop_all = false)
    {
		SoundData sound_data;
		if (!m_sounds.TryGetValue(sound_to_play, out sound_data) || sound_data.Clip == null)
            return;

        // Channels get an absolute volume, for example 0.7 * 0.5 = 0.35, rather than a
        // PlayOneShot-style scale.
        float volume = MasterVolume * volume_scale;
        if (Mathf.Approximately(volume, 0f))
            return;

		// The deferred call runs the clip, mute and is_playing checks again when it fires.
		if (delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { play_sfx_looping(sound_to_play, 0.0f, volume, stop_all); }, delay);
			return;
		}

		// Keeps at most one channel per effect, since a second request finds the first channel by
		// its tag.
		if (is_playing(sound_to_play))
			return;

		if(stop_all)
		{
			s_audio_source.Stop();
		}

        // Takes the first free channel in list order; tagging it with the effect marks it busy
        // until a stop or a fade frees it.
        for (int i = 0; i < s_audio_channels.Count; ++i)
		{
			if (s_audio_channels[i].Second == SoundFX.None)
            {
                s_audio_channels[i].First.volume = volume;
                s_audio_channels[i].First.clip = sound_data.Clip;
                s_audio_channels[i].Second = sound_to_play;
                s_audio_channels[i].First.Play();
				return;
            }
        }

		// Didn't find an available audio source, so we need to add an extra one to the queue.
		create_audio_source();
        // create_audio_source appends, so the new channel is the last index.
        int new_channel_id = s_audio_channels.Count - 1;

        s_audio_channels[new_channel_id].First.volume = volume;
        s_audio_channels[new_channel_id].First.clip = sound_data.Clip;
        s_audio_channels[new_channel_id].Second = sound_to_play;
        s_audio_channels[new_channel_id].First.Play();
    }

	/// <summary>
	/// Without fading, every channel is stopped and freed at once. With fading, tags stay set until
	/// each fade coroutine frees its channel.
	/// </summary>
	public void stop_all_sound_fx(bool fade_out = false)
    {
		if(!fade_out)
		{
			s_audio_source.Stop();
			foreach (Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
			{
				channel_pair.First.Stop();
				channel_pair.Second = SoundFX.None;
			}
		}
		else
		{
			// The shared one-shot source is faded as well; release_channel finds no pool entry for
			// it, so it only stops.
			StartCoroutine(fade_out_coroutine(s_audio_source));
			foreach(Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
			{
				StartCoroutine(fade_out_coroutine(channel_pair.First));
			}
		}
    }

    /// <summary>
    /// Without fading, only the first matching channel is stopped and freed. With fading, every
    /// matching channel gets its own fade coroutine.
    /// </summary>
    public void stop_sfx_looping(SoundFX sound_to_stop, bool fade_out = false)
    {
        foreach (Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
        {
            if (channel_pair.Second == sound_to_stop)
            {
				if(!fade_out)
				{
					channel_pair.First.Stop();
					// Clearing the clip as well as the tag leaves the channel empty for the next
					// looping request.
					channel_pair.First.clip = null;
					channel_pair.Second = SoundFX.None;
					return;
				}
				else
				{
					StartCoroutine(fade_out_coroutine(channel_pair.First));
				}
            }
        }
    }

	/// <summary>
	/// Lowers a source to silence along the looping fade curve, then stops it, clears its clip,
	/// frees its channel and puts its volume back.
	/// </summary>
	private IEnumerator fade_out_coroutine(AudioSource source)
	{
		float time_start = Time.time;
		float time_normalized = 0.0f;
		float volume_start = source.volume;

		if(m_looping_fx_fade_out_duration <= 0.0f)
		{
			source.volume = 0.0f;
			source.Stop();
			source.clip = null;
			release_channel(source);
			// Restoring the starting volume keeps a reused source from staying at 0.
			source.volume = volume_start;
			yield break;
		}

		while (source.volume > 0.0f)
		{
			// Steps once per fixed update and stops looping once the curve drives the volume to 0.
			yield return new WaitForFixedUpdate();
			
			// Max keeps progress from going backwards. With a 0.5 s duration, 0.25 s elapsed gives
			// 0.5.
			time_normalized = Mathf.Max(time_normalized, (Time.time - time_start) / m_looping_fx_fade_out_duration);
			source.volume = Mathf.Lerp(volume_start, 0.0f, m_looping_fx_fade_out_curve.Evaluate(time_normalized));
		}

		source.volume = 0.0f;
		source.Stop();
		source.clip = null;
		release_channel(source);
		source.volume = volume_start;
	}

	/// <summary>
	/// Frees every pool entry that uses this source; a source outside the pool changes nothing.
	/// </summary>
	private void release_channel(AudioSource source)
	{
		foreach (Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
		{
			if (channel_pair.First == source)
			{
				channel_pair.Second = SoundFX.None;
			}
		}
	}

	/// <summary>
	/// Clip length in seconds, or 0 when the effect has no entry or no clip, so callers can use it
	/// directly as a wait time.
	/// </summary>
	public float get_audio_clip_length(SoundFX sound_to_play)
	{
		SoundData sound_data;
		if (!m_sounds.TryGetValue(sound_to_play, out sound_data) || (sound_data.Clip == null))
		{
			return 0.0f;
		}

		return sound_data.Clip.length;
	}

	/// <summary>
	/// Looping channels are matched by tag. One-shots on the shared source cannot be queried per
	/// clip, so the time window below covers them.
	/// </summary>
	public bool is_playing(SoundFX sound_to_check)
	{
		SoundData sound_data;
		if (!m_sounds.TryGetValue(sound_to_check, out sound_data) || (sound_data.Clip == null))
		{
			return false;
		}

		foreach (Utility.Pair<AudioSource, SoundFX> channel_pair in s_audio_channels)
		{
			if ((channel_pair.Second == sound_to_check) && channel_pair.First.isPlaying)
			{
				return true;
			}
		}

		// We save the time the clip started, so we can check (in case we sent two play requests in the same frame, Unity's
		// isPlaying won't return true until the next frame, and we would add the effect twice).
		return (Time.time < (sound_data.LastPlayTime + sound_data.Clip.length));
	}

	/// <summary>
	/// Ignores IsValid, so a None request simply fails the table lookup and does nothing.
	/// </summary>
	public void play_music(SerializableMusicData music_data)
	{
		play_music(music_data.Music, music_data.FadeIn, music_data.Volume, music_data.Delay, music_data.Loop);
	}

	/// <summary>
	/// Switches the music source to the clip, starts it if it is idle, then moves its volume to
	/// MasterVolume times volume, fading if asked.
	/// </summary>
	public void play_music(SoundFX sound, bool fade_in = false, float volume = 1.0f, float delay = 0.0f, bool loop = true)
	{
		SoundData sound_data;
		if (!m_sounds.TryGetValue(sound, out sound_data) || (sound_data.Clip == null))
		{
			return;
		}

		if(delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { play_music(sound, fade_in, volume, 0.0f, loop); }, delay);
			return;
		}

		// The same clip already playing is left alone, so repeated requests do not restart it.
		if (m_music_source.isPlaying && (m_music_source.clip == sound_data.Clip))
		{
			return;
		}

		m_music_source.loop = loop;

		AudioClip new_clip = sound_data.Clip;
		if (new_clip == null)
		{
			return;
		}

		m_music_source.clip = new_clip;
		// Fades from silence only when nothing is audible. Otherwise the fade starts from the
		// current volume.
		if (fade_in && (m_music_state == MusicState.Stopped || m_music_state == MusicState.Paused))
		{
			m_music_source.volume = 0.0f;
		}

		// A paused source does not report isPlaying, so this path rewinds to 0 and does not resume
		// from the pause point.
		if (!m_music_source.isPlaying)
		{
			m_music_source.time = 0.0f;
			m_music_source.Play();
		}

		// Without fade_in the duration is 0, so the coroutine sets the volume and the Playing
		// state at once.
		StartCoroutine(transition_music_coroutine(MusicState.FadingIn, MusicState.Playing, MasterVolume * volume, fade_in ? m_music_fade_in_duration : 0.0f, m_music_fade_in_curve));
	}

	/// <summary>
	/// Stops music only if this effect's clip is the one playing; otherwise it returns 0 and leaves
	/// the music alone.
	/// </summary>
	public float stop_music(SoundFX sound, bool fade_out = false, float delay = 0.0f)
	{
		SoundData sound_data;
		if (!m_sounds.TryGetValue(sound, out sound_data) || (sound_data.Clip == null))
		{
			return 0.0f;
		}

		if (!m_music_source.isPlaying || (m_music_source.clip != sound_data.Clip))
		{
			return 0.0f;
		}

		return stop_music(fade_out, delay);
	}

	/// <summary>
	/// Returns how many seconds until the music goes silent: a 1 s delay with a 2 s fade-out gives
	/// 3, and it returns 0 when the music is already stopped.
	/// </summary>
	public float stop_music(bool fade_out = false, float delay = 0.0f)
	{
		if(delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { stop_music(fade_out, 0.0f); }, delay);
			// The deferred call checks the state again, so music that stops meanwhile makes it a
			// no-op.
			return delay + (fade_out ? m_music_fade_out_duration : 0.0f);
		}

		if (m_music_state == MusicState.Stopped)
		{
			return 0.0f;
		}

		// Fades to 0 and ends in Stopped, which calls Stop and loses the playback position.
		StartCoroutine(transition_music_coroutine(MusicState.FadingOut, MusicState.Stopped, 0.0f, fade_out ? m_music_fade_out_duration : 0.0f, m_music_fade_out_curve));
		return fade_out ? m_music_fade_out_duration : 0.0f;
	}


	/// <summary>
	/// Like stop_music but ends in Paused, so the coroutine calls Pause instead of Stop.
	/// </summary>
	public void pause_music(bool fade_out = false, float delay = 0.0f)
	{
		if(delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { pause_music(fade_out, 0.0f); }, delay);
            return;
		}

		if (m_music_state == MusicState.Stopped || m_music_state == MusicState.Paused)
        {
			return;
        }

		StartCoroutine(transition_music_coroutine(MusicState.FadingOut, MusicState.Paused, 0.0f, fade_out ? m_music_fade_out_duration : 0.0f, m_music_fade_out_curve));
	}

	/// <summary>
	/// Lowers the music to the ducked fraction of its current volume; states not listed below, such
	/// as Playing, FadingIn and Lifting, take the default branch.
	/// </summary>
	public void duck_music(float delay = 0.0f)
	{
		if(delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { duck_music(0.0f); }, delay);
			return;
		}

		switch (m_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Paused:
			case MusicState.FadingOut:
			case MusicState.Ducking:
			case MusicState.Ducked:
			{
				return;
			}

			default:
			{
				// Based on the volume at this moment: 0.6 * 0.5 = 0.3, so ducking part-way through
				// a fade-in scales that partial level.
				float new_volume = m_music_source.volume * m_music_ducked_modifier;
				StartCoroutine(transition_music_coroutine(MusicState.Ducking, MusicState.Ducked, new_volume, m_music_ducking_duration, m_music_ducking_curve));
				break;
			}
		}
	}

	/// <summary>
	/// Raises ducked music back up; Ducking, Ducked and FadingOut fall to the default branch.
	/// </summary>
	public void lift_music(float delay = 0.0f)
	{
		if(delay > 0.0f)
		{
			GameHelper.wait_to_call(this, () => { lift_music(0.0f); }, delay);
			return;
		}

		switch (m_music_state)
		{
			case MusicState.Stopped:
			case MusicState.Playing:
			case MusicState.Paused:
			case MusicState.FadingIn:
			case MusicState.Lifting:
			{
				return;
			}

			default:
			{
				// Reverses ducking from the current volume: 0.3 / 0.5 = 0.6.
				float new_volume = m_music_source.volume / m_music_ducked_modifier;
				StartCoroutine(transition_music_coroutine(MusicState.Lifting, MusicState.Playing, new_volume, m_music_lifting_duration, m_music_lifting_curve));
				break;
			}
		}
	}

	/// <summary>
	/// Moves the music volume from its current level to volume_end along the curve, reports
	/// state_start while running, and then sets state_end, stopping or pausing the source for those
	/// end states.
	/// </summary>
	IEnumerator transition_music_coroutine(MusicState state_start, MusicState state_end, float volume_end, float duration, AnimationCurve transition_curve)
	{
		// The id is taken before the shortcut below, so even an immediate transition cancels a
		// running one at its next step.
		int coroutine_id = ++m_music_transition_coroutine_id;

		float time_start = Time.time;
		float time_normalized = 0.0f;
		float volume_start = m_music_source.volume;

		// Already at the end state, or no duration: applies the volume, state and Stop or Pause at
		// once.
		if (m_music_state == state_end || duration <= 0.0f)
		{
			m_music_source.volume = volume_end;
			m_music_state = state_end;
			if (state_end == MusicState.Stopped)
			{
				m_music_source.Stop();
			}
			else if (state_end == MusicState.Paused)
			{
				m_music_source.Pause();
			}
			yield break;
		}
		
		// Published now so the guards in duck_music, lift_music and pause_music react to the
		// transition in progress.
		m_music_state = state_start;

		while (m_music_state == state_start)
		{
			yield return new WaitForFixedUpdate();

			// If 'parallel' fade requests are attempted, make sure that we only execute the most recent.
			if (coroutine_id != m_music_transition_coroutine_id)
			{
				// Quits without touching volume or state, leaving both to the newer transition.
				yield break;
			}

			// With a 2 s duration, 1 s elapsed gives 0.5; a linear curve would then put the volume
			// halfway between the start and end levels.
			time_normalized = Mathf.Max(time_normalized, (Time.time - time_start) / duration);
			m_music_source.volume = Mathf.Lerp(volume_start, volume_end, transition_curve.Evaluate(time_normalized));

			// Reaching the end of the curve sets the end state, and that ends the loop.
			if (time_normalized >= 1.0f)
			{
				m_music_state = state_end;
			}
		}

		// Snaps to the exact target in case the curve's last value falls short of 1.
		m_music_source.volume = volume_end;
		if (m_music_state == MusicState.Stopped)
		{
			m_music_source.Stop();
		}
		else if (m_music_state == MusicState.Paused)
		{
			m_music_source.Pause();
		}
	}
}
