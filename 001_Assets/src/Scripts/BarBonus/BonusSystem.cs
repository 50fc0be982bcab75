using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every upgradable bonus of the game. Each prize line (Collection) sets the level of its bonus, by name, to its tier;
/// a bonus turns its level into its value through its lookup table. Some bonuses follow the level of another one (the
/// giant coin and special coin families) or sum several (the combined regen and XP bonuses). Levels are kept in the
/// player prefs so that they are known before the prize lines load (and on the welcome screen).
/// </summary>
public class BonusSystem : MonoBehaviourSingleton<BonusSystem>
{
	// levels 0 to the highest prize line tier (Collection.UNLOCKED_MAX_TIER)
	private const int NUM_BONUS_LEVELS = 16;
	private const int MAX_BONUS_LEVEL = NUM_BONUS_LEVELS - 1;
	private const string LEVEL_SAVE_KEY_SUFFIX = ".level";

	// the current set of equations (Version 1 is the legacy one, as in Progression)
	private const int BONUS_SYSTEM_VERSION = 2;

	// seconds the plow runs fast after a speed coin (no prize line upgrades it)
	private const float PLOW_SPEED_UP_DURATION_SECONDS = 10.0f;

	private Dictionary<string, object> m_bonuses_by_name = new Dictionary<string, object>();

	// the bonuses the prize lines level up (the others follow them)
	private List<object> m_prize_line_bonuses = new List<object>();

	#region Bonuses
	// The values per level below are not in the game's data: each is the plainest linear table that keeps the
	// readers' rules working (a chance of 0 at level 0 for chance bonuses, a neutral base for amounts and multipliers).

	// chance (0..1) that a landing basic coin turns silver: +2% per level
	public RubberbandedBonus ChanceToChangeBasicToSilverOnLanding { get; private set; }
	// chance (0..1) that a landing basic coin turns into a chip stack: +2% per level
	public RubberbandedBonus ChanceToChangeBasicToChipStackOnLanding { get; private set; }
	// coins spawned after a giant coin's earthquake: +1 per level
	public Bonus<int> ExtraCoinsAfterGiantBonus { get; private set; }
	// collected coins fewer needed for a special coin: 2 per level
	public Bonus<int> SpecialDropFrequencyModifier { get; private set; }
	// chance (0..1) that a guttered coin is saved: +2% per level
	public RubberbandedBonus SaveFromGutter { get; private set; }
	// chance (0..1) that a guttered prize is saved, follows SaveFromGutter: +2% per level
	public RubberbandedBonus SavePrizeFromGutter { get; private set; }
	// extra XP per XP reward: +1 per level
	public Bonus<int> XpBonusOne { get; private set; }
	public CombinedBonusInt XpBonus { get; private set; }
	// coins a silver burst turns silver: 3, +1 per level
	public Bonus<int> SilverBurst { get; private set; }
	// coins of a coin shower: the 8 of the base shower, +1 per level
	public Bonus<int> CoinShower { get; private set; }
	// giant coin bonus level, followed by the three below
	public Bonus<int> GiantCoinReward { get; private set; }
	// most special coins a giant coin adds: +1 per level
	public Bonus<int> GiantCoinRewardBonusSpecialCoins { get; private set; }
	// chance (0..1) that a giant coin adds a prize: +5% per level
	public RubberbandedBonus GiantCoinRewardChanceToSpawnPrize { get; private set; }
	// how far that prize lands: x1, +0.1 per level
	public Bonus<float> GiantCoinRewardPrizeSpawnDistanceMultiplier { get; private set; }
	// seconds off the online regen period: 1 per level
	public Bonus<int> CoinRegenRateOne { get; private set; }
	public CombinedBonusInt CoinRegenRateOnlineSeconds { get; private set; }
	// seconds off the offline regen period, follows CoinRegenRateOne: 2 per level
	public Bonus<int> CoinRegenRateOfflineSeconds { get; private set; }
	// coins added to the regen limit: 2 per level
	public Bonus<int> CoinRegenLimitOne { get; private set; }
	public CombinedBonusInt CoinRegenLimit { get; private set; }
	// seconds a coin wall stays up: 10, +2 per level
	public Bonus<float> BarrierDuration { get; private set; }
	public SmartValue<float> PlowSpeedUpDuration { get; private set; }
	// special coin bonus level, followed by the coins below: +1 coin per level each
	public Bonus<int> SpecialCoinReward { get; private set; }
	public Bonus<int> SpecialCoinRewardBlue { get; private set; }
	public Bonus<int> SpecialCoinRewardRed { get; private set; }
	public Bonus<int> SpecialCoinRewardLightBlue { get; private set; }
	public Bonus<int> SpecialCoinRewardSilver { get; private set; }
	public Bonus<int> SpecialCoinRewardSilverBurst { get; private set; }
	public Bonus<int> SpecialCoinRewardGameCenter { get; private set; }
	public Bonus<int> SpecialCoinRewardXp { get; private set; }
	public Bonus<int> SpecialCoinRewardGiant { get; private set; }
	// slot rewards unlocked: level
	public Bonus<int> SlotsRewardAmounts { get; private set; }
	// chance (0..1) that a slot spin wins: 25%, +2% per level
	public RubberbandedBonus SlotsWinRate { get; private set; }
	// desired win rate (0..1) of the jackpot slot machine: 30%, +2% per level
	public Bonus<float> JackpotSlotsWinChance { get; private set; }
	// coins fewer between jackpot letters: 1 per level
	public Bonus<int> JackpotLetterSpawnRates { get; private set; }
	// chip stack size: level
	public Bonus<int> ChipStackSize { get; private set; }
	// chance chip reward level: level
	public Bonus<int> ChanceChipReward { get; private set; }
	// added to the full moon prize transform chance: +1% per level
	public Bonus<float> FullMoonRareChance { get; private set; }
	// multiplier of the rare prize weight in ghost hunt chests: x1, +0.1 per level
	public Bonus<float> GhostHuntRareChance { get; private set; }
	#endregion

	public int Version { get; set; }

	// number of prize line bonuses above level 0
	public float NumBonusesUnlocked
	{
		get
		{
			int num_unlocked = 0;
			foreach (object bonus in m_prize_line_bonuses)
			{
				if (get_level(bonus) > 0)
				{
					++num_unlocked;
				}
			}
			return num_unlocked;
		}
	}

	// with the regen limit bonus at its top level, online regeneration no longer stops at the regen limit
	public bool UnlimitedOnlineRegenAchieved
	{
		get { return CoinRegenLimitOne.Level >= MAX_BONUS_LEVEL; }
	}

	public BonusSystem()
	{
		Version = BONUS_SYSTEM_VERSION;

		ChanceToChangeBasicToSilverOnLanding = add_rubberbanded_bonus("ChanceToChangeBasicToSilverOnLanding", 0.0f, 0.02f, null);
		ChanceToChangeBasicToChipStackOnLanding = add_rubberbanded_bonus("ChanceToChangeBasicToChipStackOnLanding", 0.0f, 0.02f, null);
		ExtraCoinsAfterGiantBonus = add_int_bonus("ExtraCoinsAfterGiantBonus", 0, 1, null);
		SpecialDropFrequencyModifier = add_int_bonus("SpecialDropFrequencyModifier", 0, 2, null);
		SaveFromGutter = add_rubberbanded_bonus("SaveFromGutter", 0.0f, 0.02f, null);
		SavePrizeFromGutter = add_rubberbanded_bonus("SavePrizeFromGutter", 0.0f, 0.02f, SaveFromGutter);
		XpBonusOne = add_int_bonus("XpBonusOne", 0, 1, null);
		XpBonus = add_combined_bonus("XpBonus", XpBonusOne);
		SilverBurst = add_int_bonus("SilverBurst", 3, 1, null);
		CoinShower = add_int_bonus("CoinShower", 8, 1, null);
		GiantCoinReward = add_int_bonus("GiantCoinReward", 0, 1, null);
		GiantCoinRewardBonusSpecialCoins = add_int_bonus("GiantCoinRewardBonusSpecialCoins", 0, 1, GiantCoinReward);
		GiantCoinRewardChanceToSpawnPrize = add_rubberbanded_bonus("GiantCoinRewardChanceToSpawnPrize", 0.0f, 0.05f, GiantCoinReward);
		GiantCoinRewardPrizeSpawnDistanceMultiplier = add_float_bonus("GiantCoinRewardPrizeSpawnDistanceMultiplier", 1.0f, 0.1f, GiantCoinReward);
		CoinRegenRateOne = add_int_bonus("CoinRegenRateOne", 0, 1, null);
		CoinRegenRateOnlineSeconds = add_combined_bonus("CoinRegenRateOnlineSeconds", CoinRegenRateOne);
		CoinRegenRateOfflineSeconds = add_int_bonus("CoinRegenRateOfflineSeconds", 0, 2, CoinRegenRateOne);
		CoinRegenLimitOne = add_int_bonus("CoinRegenLimitOne", 0, 2, null);
		CoinRegenLimit = add_combined_bonus("CoinRegenLimit", CoinRegenLimitOne);
		BarrierDuration = add_float_bonus("BarrierDuration", 10.0f, 2.0f, null);
		PlowSpeedUpDuration = new SmartValue<float>("PlowSpeedUpDuration", PLOW_SPEED_UP_DURATION_SECONDS);
		SpecialCoinReward = add_int_bonus("SpecialCoinReward", 0, 1, null);
		SpecialCoinRewardBlue = add_int_bonus("SpecialCoinRewardBlue", 0, 1, SpecialCoinReward);
		SpecialCoinRewardRed = add_int_bonus("SpecialCoinRewardRed", 0, 1, SpecialCoinReward);
		SpecialCoinRewardLightBlue = add_int_bonus("SpecialCoinRewardLightBlue", 0, 1, SpecialCoinReward);
		SpecialCoinRewardSilver = add_int_bonus("SpecialCoinRewardSilver", 0, 1, SpecialCoinReward);
		SpecialCoinRewardSilverBurst = add_int_bonus("SpecialCoinRewardSilverBurst", 0, 1, SpecialCoinReward);
		SpecialCoinRewardGameCenter = add_int_bonus("SpecialCoinRewardGameCenter", 0, 1, SpecialCoinReward);
		SpecialCoinRewardXp = add_int_bonus("SpecialCoinRewardXp", 0, 1, SpecialCoinReward);
		SpecialCoinRewardGiant = add_int_bonus("SpecialCoinRewardGiant", 0, 1, SpecialCoinReward);
		SlotsRewardAmounts = add_int_bonus("SlotsRewardAmounts", 0, 1, null);
		SlotsWinRate = add_rubberbanded_bonus("SlotsWinRate", 0.25f, 0.02f, null);
		JackpotSlotsWinChance = add_float_bonus("JackpotSlotsWinChance", 0.3f, 0.02f, null);
		JackpotLetterSpawnRates = add_int_bonus("JackpotLetterSpawnRates", 0, 1, null);
		ChipStackSize = add_int_bonus("ChipStackSize", 0, 1, null);
		ChanceChipReward = add_int_bonus("ChanceChipReward", 0, 1, null);
		FullMoonRareChance = add_float_bonus("FullMoonRareChance", 0.0f, 0.01f, null);
		GhostHuntRareChance = add_float_bonus("GhostHuntRareChance", 1.0f, 0.1f, null);
	}

	private void Awake()
	{
		Instance = this;
	}

	public void init()
	{
		Version = BONUS_SYSTEM_VERSION;
		load_levels();
	}

	// Used by the welcome screen on an instance of its own, to show the regen values before the game has loaded.
	public void init_welcome_screen()
	{
		load_levels();
	}

	public object get_bonus_value(string bonus_name)
	{
		object bonus = find_bonus(bonus_name);

		Bonus<int> int_bonus = bonus as Bonus<int>;
		if (int_bonus != null)
		{
			return int_bonus.Value;
		}

		Bonus<float> float_bonus = bonus as Bonus<float>;
		if (float_bonus != null)
		{
			return float_bonus.Value;
		}

		CombinedBonusInt combined_bonus = bonus as CombinedBonusInt;
		if (combined_bonus != null)
		{
			return combined_bonus.Value;
		}

		return 0;
	}

	public int get_bonus_level(string bonus_name)
	{
		return get_level(find_bonus(bonus_name));
	}

	public void set_bonus_level(string bonus_name, int level)
	{
		object bonus = find_bonus(bonus_name);
		if (bonus == null)
		{
			if (!string.IsNullOrEmpty(bonus_name))
			{
				Debug.LogWarning("BonusSystem: no bonus named " + bonus_name);
			}
			return;
		}

		level = Mathf.Clamp(level, 0, MAX_BONUS_LEVEL);
		if (get_level(bonus) == level)
		{
			return;
		}

		if (set_level(bonus, level))
		{
			PlayerPrefs.SetInt(bonus_name + LEVEL_SAVE_KEY_SUFFIX, level);
		}
	}

	#region Helpers
	private void load_levels()
	{
		foreach (object bonus in m_prize_line_bonuses)
		{
			string save_key = get_name(bonus) + LEVEL_SAVE_KEY_SUFFIX;
			if (PlayerPrefs.HasKey(save_key))
			{
				set_level(bonus, Mathf.Clamp(PlayerPrefs.GetInt(save_key, 0), 0, MAX_BONUS_LEVEL));
			}
		}
	}

	private object find_bonus(string bonus_name)
	{
		object bonus = null;
		if (string.IsNullOrEmpty(bonus_name) || !m_bonuses_by_name.TryGetValue(bonus_name, out bonus))
		{
			return null;
		}
		return bonus;
	}

	private static string get_name(object bonus)
	{
		CDNamedValue named_value = bonus as CDNamedValue;
		return named_value != null ? named_value.Name : string.Empty;
	}

	private static int get_level(object bonus)
	{
		Bonus<int> int_bonus = bonus as Bonus<int>;
		if (int_bonus != null)
		{
			return int_bonus.Level;
		}

		Bonus<float> float_bonus = bonus as Bonus<float>;
		if (float_bonus != null)
		{
			return float_bonus.Level;
		}

		CombinedBonusInt combined_bonus = bonus as CombinedBonusInt;
		if (combined_bonus != null)
		{
			return combined_bonus.Level;
		}

		return 0;
	}

	// the combined bonuses have no level of their own
	private static bool set_level(object bonus, int level)
	{
		Bonus<int> int_bonus = bonus as Bonus<int>;
		if (int_bonus != null)
		{
			int_bonus.Level = level;
			return true;
		}

		Bonus<float> float_bonus = bonus as Bonus<float>;
		if (float_bonus != null)
		{
			float_bonus.Level = level;
			return true;
		}

		return false;
	}

	private void register(string name, object bonus, object followed_bonus)
	{
		m_bonuses_by_name[name] = bonus;
		if (followed_bonus == null)
		{
			m_prize_line_bonuses.Add(bonus);
		}
	}

	private Bonus<int> add_int_bonus(string name, int base_value, int value_per_level, object followed_bonus)
	{
		int[] lookup_table = new int[NUM_BONUS_LEVELS];
		for (int level = 0; level < NUM_BONUS_LEVELS; ++level)
		{
			lookup_table[level] = base_value + value_per_level * level;
		}

		Bonus<int> bonus = new Bonus<int>(name);
		bonus.LookupTable = lookup_table;
		bonus.Level = 0;
		follow(followed_bonus, bonus.on_level_changed_listener);

		register(name, bonus, followed_bonus);
		return bonus;
	}

	private Bonus<float> add_float_bonus(string name, float base_value, float value_per_level, object followed_bonus)
	{
		Bonus<float> bonus = new Bonus<float>(name);
		init_float_bonus(bonus, base_value, value_per_level, followed_bonus);
		register(name, bonus, followed_bonus);
		return bonus;
	}

	private RubberbandedBonus add_rubberbanded_bonus(string name, float base_value, float value_per_level, object followed_bonus)
	{
		RubberbandedBonus bonus = new RubberbandedBonus(name);
		init_float_bonus(bonus, base_value, value_per_level, followed_bonus);
		register(name, bonus, followed_bonus);
		return bonus;
	}

	private static void init_float_bonus(Bonus<float> bonus, float base_value, float value_per_level, object followed_bonus)
	{
		float[] lookup_table = new float[NUM_BONUS_LEVELS];
		for (int level = 0; level < NUM_BONUS_LEVELS; ++level)
		{
			lookup_table[level] = base_value + value_per_level * level;
		}

		bonus.LookupTable = lookup_table;
		bonus.Level = 0;
		follow(followed_bonus, bonus.on_level_changed_listener);
	}

	// a following bonus takes the level of the bonus it follows
	private static void follow(object followed_bonus, System.Action<int> on_level_changed_listener)
	{
		Bonus<int> int_bonus = followed_bonus as Bonus<int>;
		if (int_bonus != null)
		{
			int_bonus.on_level_changed_event += on_level_changed_listener;
			return;
		}

		Bonus<float> float_bonus = followed_bonus as Bonus<float>;
		if (float_bonus != null)
		{
			float_bonus.on_level_changed_event += on_level_changed_listener;
		}
	}

	private CombinedBonusInt add_combined_bonus(string name, params Bonus<int>[] bonuses)
	{
		CombinedBonusInt bonus = new CombinedBonusInt(name, bonuses);
		m_bonuses_by_name[name] = bonus;
		return bonus;
	}
	#endregion
}
