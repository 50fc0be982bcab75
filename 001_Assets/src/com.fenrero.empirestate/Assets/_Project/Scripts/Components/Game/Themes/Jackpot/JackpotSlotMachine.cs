/*
 * Runs a slot machine: each spin decides win or loss, picks the three final icons, fills a reel
 * grid and hands it to the JackpotMachineAnimation singleton, then announces the result through
 * static events. An outcome comes, in order of precedence, from a debug forced loss, a payout
 * passed in by the caller, the first queued result of the matching type, or a chance check against
 * a self-correcting win probability. Regular spins feed windowed running averages that, every
 * RecalibrationFrequency spins, retune that probability and the weights of dynamic payouts. init
 * must run before anything else, and all state goes to PlayerPrefs when Main raises its
 * before-save event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class JackpotSlotMachine : MonoBehaviourSingleton<JackpotSlotMachine>
{
	/// <summary>
	/// One weighted end-animation option; final icon k is placed at column FinalIconColumns[k] and
	/// row FinalIconRows[k] of the 3x30 grid, so both arrays need at least three in-range entries.
	/// </summary>
	[Serializable]
	private class EndTypeData : IWeightedObject
	{
		[SerializeField]
		private SlotMachineAnimationEndType m_end_type;

		[SerializeField]
		private int[] m_final_icon_columns;

		[SerializeField]
		private int[] m_final_icon_rows;

		[SerializeField]
		private float m_weight = 1f;

		public SlotMachineAnimationEndType EndType
		{
			get
			{
				return m_end_type;
			}
		}

		public float Weight
		{
			get
			{
				return m_weight;
			}
		}

		public int[] FinalIconRows
		{
			get
			{
				return m_final_icon_rows;
			}
		}

		public int[] FinalIconColumns
		{
			get
			{
				return m_final_icon_columns;
			}
		}
	}

	/// <summary>
	/// Weighted outcome for a losing spin, read by get_random_free_spins_icons through NumIcons;
	/// init overwrites the serialized weight with the A/B value keyed by LeanplumID.
	/// </summary>
	[Serializable]
	private class FreeSpinsWeight : IWeightedObject
	{
		[SerializeField]
		public int NumIcons;

		[SerializeField]
		public string LeanplumID;

		[SerializeField]
		public JackpotSlotMachinePayout Payout;

		[SerializeField]
		private float m_weight;

		public float Weight
		{
			get
			{
				return m_weight;
			}
			set
			{
				m_weight = value;
			}
		}
	}

	public const int SPIN_COST = 1;

	public const int NUM_FREE_SPINS = 5;

	private const string FREE_SPINS_POINTS_SAVE_KEY = "SlotMachine::FreeSpinsPoints";

	private const string SPINS_SAVE_KEY = "SlotMachine::Spins";

	private const string DOUBLE_OR_NOTHING_SPIN_COUNT_SAVE_KEY = "SlotMachine::DoubleOrNothingSpinCount";

	private const string SPIN_COUNT_SAVE_KEY = "SlotMachine::SpinCount";

	private const string WINNING_SPIN_COUNT_SAVE_KEY = "SlotMachine::WinningSpinCount";

	private const string WIN_PERCENTAGE_SAVE_KEY = "SlotMachine::WinPercentage";

	private const string LAST_WIN_PERCENTAGE_SAVE_KEY = "SlotMachine::LastWinPercentageCalibration";

	private const string WIN_VALUE_AVERAGE_SAVE_KEY = "SlotMachine::WinValueAverage";

	private const string DESIRED_VALUE_AVERAGE_SAVE_KEY = "SlotMachine::DesiredValueAverage";

	private const string LAST_WIN_VALUE_MODIFIER_SAVE_KEY = "SlotMachine::LastWinValueModifier";

	private const string NUM_QUEUED_PAYOUTS_SAVE_KEY = "SlotMachine::NumQueuedPayouts";

	private const string DOUBLE_OR_NOTHING_RESULTS_INDEX_SAVE_KEY = "SlotMachine::DoubleOrNothingResults::Index";

	/// <summary>
	/// The {0} slot takes the batch index, 0 to DOUBLE_OR_NOTHING_RESULTS_COUNT - 1.
	/// </summary>
	private const string DOUBLE_OR_NOTHING_RESULTS_ARRAY_SAVE_KEY = "SlotMachine::DoubleOrNothingResults::Array{0}";

	/// <summary>
	/// With at most two equal outcomes allowed, reset_double_or_nothing_results always produces
	/// exactly two doubles and two losses in a batch of four.
	/// </summary>
	private const int DOUBLE_OR_NOTHING_RESULTS_COUNT = 4;

	private const float DOUBLE_OR_NOTHING_CHANCE = 0.5f;

	/// <summary>
	/// Example: desired average 10, measured 6 gives a modifier of 0.04, so dynamic payouts worth
	/// 10 or more get weight x1.04 and the rest x0.96.
	/// </summary>
	private const float WIN_VALUE_WEIGHT_MODIFIER_CONVERSION_FACTOR = 0.01f;

	/// <summary>
	/// Arguments are win flag, true when raised from the free-spins sequence, the payout (null on a
	/// plain loss) and the end animation type.
	/// </summary>
	public static Action<bool, bool, JackpotSlotMachinePayout, SlotMachineAnimationEndType> on_spin_result = null;

	/// <summary>
	/// Receives the double flag and the payout of the latest regular spin.
	/// </summary>
	public static Action<bool, JackpotSlotMachinePayout> on_spin_result_double_or_nothing = null;

	/// <summary>
	/// Receives "AllSymbols" when three free-spin icons land, or "MeterFull" when the points meter
	/// reaches its maximum.
	/// </summary>
	public static Action<string> on_free_spins_triggered = null;

	public JackpotSlotMachinePayout[] Payouts
	{
		get;
		private set;
	}

	public int RecalibrationFrequency
	{
		get;
		private set;
	}

	public int DoubleOrNothingSpinCount
	{
		get;
		private set;
	}

	public int SpinCount
	{
		get;
		private set;
	}

	public int WinningSpinCount
	{
		get;
		private set;
	}

	/// <summary>
	/// Incremental mean of wins over the current window of SpinCount; zeroed at every window end.
	/// </summary>
	public float WinPercentage
	{
		get;
		private set;
	}

	/// <summary>
	/// The probability actually passed to chance_check, moved at each window end and clamped to
	/// m_win_percentage_min..m_win_percentage_max.
	/// </summary>
	public float LastWinPercentageCalibration
	{
		get;
		private set;
	}

	/// <summary>
	/// Incremental mean of payout WinValue over the current window of winning spins.
	/// </summary>
	public float WinValueAverage
	{
		get;
		private set;
	}

	public float DesiredWinValueAverage
	{
		get;
		private set;
	}

	public float LastWinValueModifier
	{
		get;
		private set;
	}

	public SlotMachineZoomOutType CameraZoomOutType
	{
		get;
		private set;
	}

	public List<JackpotSlotMachinePayout> FreeSpinsWinningPayouts
	{
		get;
		private set;
	}

	/// <summary>
	/// Set by a full meter, three free-spin icons or the debug call; cleared by use_free_spins.
	/// </summary>
	public bool HasFreeSpins
	{
		get;
		private set;
	}

	public int FreeSpinsPoints
	{
		get;
		private set;
	}

	public int FreeSpinsPointsPrevious
	{
		get;
		private set;
	}

	public int FreeSpinsPointsMax
	{
		get;
		private set;
	}

	/// <summary>
	/// Reset by spin, but summed across calls of spin_free_spins_sequence.
	/// </summary>
	public int WinningsPrimaryCurrency
	{
		get;
		set;
	}

	public int WinningsPremiumCurrency
	{
		get;
		set;
	}

	public List<ItemCollectableID> WinningsItems
	{
		get;
		private set;
	}

	/// <summary>
	/// Null during a spin until chosen; it stays null when a losing spin draws a free-spins entry
	/// with more than three icons.
	/// </summary>
	public JackpotSlotMachineIconType[] FinalIcons
	{
		get;
		private set;
	}

	/// <summary>
	/// Read from BonusSystem on each access, so it can change between calibrations.
	/// </summary>
	public float DesiredWinPercentage
	{
		get
		{
			return MonoBehaviourSingleton<BonusSystem>.Instance.JackpotSlotsWinChance.Value;
		}
	}

	public bool HasWinnings
	{
		get
		{
			return HasCurrencyWinnings || WinningsItems.Count > 0;
		}
	}

	public bool HasCurrencyWinnings
	{
		get
		{
			return WinningsPrimaryCurrency > 0 || WinningsPremiumCurrency > 0;
		}
	}

	/// <summary>
	/// Bounds for LastWinPercentageCalibration after each recalibration.
	/// </summary>
	[SerializeField]
	private float m_win_percentage_min = 0.1f;

	[SerializeField]
	private float m_win_percentage_max = 0.9f;

	[SerializeField]
	private EndTypeData[] m_spin_end_type_weights;

	[SerializeField]
	private FreeSpinsWeight[] m_free_spins_weights;

	[SerializeField]
	private JackpotSlotMachineIcon[] m_slot_default_primary;

	[SerializeField]
	private JackpotSlotMachineIcon[] m_slot_default_secondary;

	/// <summary>
	/// Scripted outcomes taken before random ones; each spin kind removes the first entry of its
	/// own result type.
	/// </summary>
	[SerializeField]
	private List<JackpotSlotMachineResult> m_queued_spins = new List<JackpotSlotMachineResult>();

	[SerializeField]
	private GameObject m_payout_parent;

	[SerializeField]
	private JackpotSlotMachineResult[] m_default_queued_payouts;

	/// <summary>
	/// Weighted pool of every icon component under this object, used to fill reels and to roll
	/// losing combinations.
	/// </summary>
	private JackpotSlotMachineIcon[] m_icons;

	private NamedValueInt m_spins_named_value;

	/// <summary>
	/// Current batch of double-or-nothing outcomes, consumed by m_double_or_nothing_results_index.
	/// </summary>
	private List<bool> m_double_or_nothing_results = new List<bool>();

	/// <summary>
	/// Makes the next spin lose; spin honors it only in debug builds.
	/// </summary>
	private bool m_debug_force_loss;

	private int m_double_or_nothing_results_index;

	/// <summary>
	/// Payout of the latest spin, null after a loss without a forced payout.
	/// </summary>
	private JackpotSlotMachinePayout m_last_payout;

	public int Spins
	{
		get
		{
			return m_spins_named_value.Value;
		}
		private set
		{
			m_spins_named_value.Value = value;
		}
	}

	/// <summary>
	/// Can exceed 1 when points overshoot the maximum before use_free_spins runs; 35 of 50 gives
	/// 0.7.
	/// </summary>
	public float FreeSpinsPercentComplete
	{
		get
		{
			return (float)FreeSpinsPoints / (float)FreeSpinsPointsMax;
		}
	}

	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_force_free_spins()
	{
		UnityEngine.Debug.LogWarning("JackpotSlotMachine: Forcing Free Spins Sequence!");
		HasFreeSpins = true;
		m_debug_force_loss = true;
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_clear_queued_spins()
	{
		m_queued_spins.Clear();
	}

	/// <summary>
	/// Relies on letter icons forming one contiguous range in the enum, LetterJ to LetterT, and
	/// checks only the first icon of each result.
	/// </summary>
	public bool is_any_letter_spin_result_queued()
	{
		for (int i = 0; i < m_queued_spins.Count; i++)
		{
			if (m_queued_spins[i].Icons[0] >= JackpotSlotMachineIconType.LetterJ && m_queued_spins[i].Icons[0] <= JackpotSlotMachineIconType.LetterT)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares only the first icon of each queued result.
	/// </summary>
	public bool is_letter_spin_result_queued(JackpotSlotMachineIconType icon)
	{
		for (int i = 0; i < m_queued_spins.Count; i++)
		{
			if (m_queued_spins[i].Icons[0] == icon)
			{
				return true;
			}
		}
		return false;
	}

	public bool is_spin_result_queued(JackpotSlotMachineResult result)
	{
		for (int i = 0; i < m_queued_spins.Count; i++)
		{
			if (m_queued_spins[i] == result)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appended last, so results of one type are used in the order they were added.
	/// </summary>
	public void enqueue_spin_result(JackpotSlotMachineResult result)
	{
		m_queued_spins.Add(result);
	}

	/// <summary>
	/// Order matters: icons and payouts must be gathered and the named value created before load,
	/// which iterates Payouts and sets Spins. Each call adds the event handlers again.
	/// </summary>
	public void init()
	{
		WinningsItems = new List<ItemCollectableID>();
		m_icons = GetComponentsInChildren<JackpotSlotMachineIcon>();
		Payouts = m_payout_parent.GetComponentsInChildren<JackpotSlotMachinePayout>();
		for (int i = 0; i < m_free_spins_weights.Length; i++)
		{
			m_free_spins_weights[i].Weight = ABVariables.get_float(m_free_spins_weights[i].LeanplumID);
		}
		m_spins_named_value = NamedValueRegistry.Root.set_int("JackpotSlotMachine.Spins", 0);
		load();
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_default_icons(m_slot_default_primary, m_slot_default_secondary);
		JackpotCameraAnimation.on_main_screen_to_slot_machine_event += new Action(on_main_screen_to_slot_machine_listener);
		JackpotCameraAnimation.on_slot_machine_to_main_screen_event += new Action(on_slot_machine_to_main_screen_listener);
		Main.on_before_save_event += new Action(on_before_save_listener);
	}

	/// <summary>
	/// Zero or negative counts are ignored.
	/// </summary>
	public void add_spins(int num_spins)
	{
		if (num_spins > 0)
		{
			Spins += num_spins;
		}
	}

	/// <summary>
	/// Consumes a full meter and keeps the excess: 53 points with a maximum of 50 leaves 3, with
	/// the previous value set to 50. Clears winnings so the sequence sums from zero.
	/// </summary>
	public void use_free_spins()
	{
		HasFreeSpins = false;
		WinningsPrimaryCurrency = 0;
		WinningsPremiumCurrency = 0;
		if (FreeSpinsPoints >= FreeSpinsPointsMax)
		{
			FreeSpinsPointsPrevious = FreeSpinsPointsMax;
			FreeSpinsPoints -= FreeSpinsPointsMax;
		}
	}

	/// <summary>
	/// Free-spins variant of spin: switches both weight tables to the sequence type, adds winnings
	/// instead of replacing them, and leaves Spins and the calibration statistics untouched.
	/// </summary>
	public void spin_free_spins_sequence(JackpotSlotMachinePayout winning_payout = null)
	{
		JackpotSlotMachinePayout.WeightType = JackpotSlotMachineWeightType.FreeSpinsSequence;
		JackpotSlotMachineIcon.WeightType = JackpotSlotMachineWeightType.FreeSpinsSequence;
		int queued_spin_index = m_queued_spins.FindIndex((JackpotSlotMachineResult x) => x.ResultType == JackpotSlotMachineResultType.FreeSpins);
		FinalIcons = null;
		bool is_win;
		// A queued FreeSpins result is used only when no payout is passed in; it counts as a win
		// only if its icons match a payout.
		if (winning_payout == null && queued_spin_index >= 0)
		{
			winning_payout = get_payout(m_queued_spins[queued_spin_index].Icons);
			FinalIcons = m_queued_spins[queued_spin_index].Icons;
			is_win = winning_payout != null;
			m_queued_spins.RemoveAt(queued_spin_index);
		}
		else
		{
			is_win = winning_payout != null || GameHelper.chance_check(LastWinPercentageCalibration);
		}
		EndTypeData endTypeData = WeightedObjectHelper.get_random_weighted_entry(m_spin_end_type_weights);
		if (is_win)
		{
			if (winning_payout == null)
			{
				winning_payout = WeightedObjectHelper.get_random_weighted_entry(Payouts);
			}
			WinningsPrimaryCurrency += winning_payout.PrimaryCurrency;
			WinningsPremiumCurrency += winning_payout.PremiumCurrency;
			if (FinalIcons == null)
			{
				// True asks for placements suited to a non-default end animation.
				FinalIcons = winning_payout.generate_payout_icons(endTypeData.EndType != SlotMachineAnimationEndType.Default);
			}
		}
		else if (FinalIcons == null)
		{
			FinalIcons = generate_losing_payout_icons();
		}
		JackpotSlotMachineIcon[,] spinIcons = generate_spin_icons(FinalIcons, endTypeData);
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.spin(spinIcons, endTypeData.EndType);
		if (on_spin_result != null)
		{
			on_spin_result(is_win, true, winning_payout, endTypeData.EndType);
		}
	}

	/// <summary>
	/// The first double-or-nothing ever played, counted across saves, always doubles. After that a
	/// queued result counts only if it is at the head of the queue; otherwise the next batch entry
	/// decides. Listeners hear the outcome before the animation starts.
	/// </summary>
	public void spin_double_or_nothing()
	{
		bool is_double;
		if (DoubleOrNothingSpinCount == 0)
		{
			is_double = true;
		}
		else if (m_queued_spins.Count > 0 && m_queued_spins[0].ResultType == JackpotSlotMachineResultType.DoubleOrNothing)
		{
			// The queued result's first icon decides: Double means a double.
			is_double = m_queued_spins[0].Icons[0] == JackpotSlotMachineIconType.Double;
			m_queued_spins.RemoveAt(0);
		}
		else
		{
			is_double = get_next_double_or_nothing_result();
		}
		if (on_spin_result_double_or_nothing != null)
		{
			on_spin_result_double_or_nothing(is_double, m_last_payout);
		}
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.spin_double_or_nothing(is_double);
		DoubleOrNothingSpinCount++;
	}

	/// <summary>
	/// Main paid spin: resolves the outcome, builds the grid, starts reel and camera animations,
	/// spends one spin, updates statistics and raises on_spin_result.
	/// </summary>
	public void spin(JackpotSlotMachinePayout winning_payout = null, SlotMachineAnimationEndType end_type = SlotMachineAnimationEndType.Invalid, SlotMachineZoomInType zoom_in_type = SlotMachineZoomInType.Default, SlotMachineZoomOutType zoom_out_type = SlotMachineZoomOutType.Default)
	{
		JackpotSlotMachinePayout.WeightType = JackpotSlotMachineWeightType.Default;
		JackpotSlotMachineIcon.WeightType = JackpotSlotMachineWeightType.Default;
		int queued_spin_index = m_queued_spins.FindIndex((JackpotSlotMachineResult x) => x.ResultType == JackpotSlotMachineResultType.Spin);
		FinalIcons = null;
		bool is_win;
		// Takes precedence over both a queued result and a passed payout, and is cleared once
		// used.
		if (UnityEngine.Debug.isDebugBuild && m_debug_force_loss)
		{
			is_win = false;
			m_debug_force_loss = false;
		}
		else if (winning_payout == null && queued_spin_index >= 0)
		{
			JackpotSlotMachineIconType[] icons = m_queued_spins[queued_spin_index].Icons;
			winning_payout = get_payout(icons);
			FinalIcons = icons;
			// A queued combination containing free-spin icons is never a win, even if it matches a
			// payout; its free-spin icons go into the meter instead.
			is_win = (winning_payout != null && !icons.Contains(JackpotSlotMachineIconType.FreeSpins));
			m_queued_spins.RemoveAt(queued_spin_index);
			add_free_spins_points(Array.FindAll(FinalIcons, (JackpotSlotMachineIconType x) => x == JackpotSlotMachineIconType.FreeSpins).Length);
			// Drops double-or-nothing results queued ahead of the consumed spin; walking backward
			// keeps the remaining indices valid.
			for (int i = queued_spin_index - 1; i >= 0; i--)
			{
				if (m_queued_spins[i].ResultType == JackpotSlotMachineResultType.DoubleOrNothing)
				{
					m_queued_spins.RemoveAt(i);
				}
			}
		}
		else
		{
			is_win = winning_payout != null || GameHelper.chance_check(LastWinPercentageCalibration);
		}
		EndTypeData endTypeData = null;
		if (end_type == SlotMachineAnimationEndType.Invalid)
		{
			endTypeData = WeightedObjectHelper.get_random_weighted_entry(m_spin_end_type_weights);
			// Anticipation end animations force the anticipation zoom, but only when the end type
			// was picked at random.
			if (endTypeData.EndType == SlotMachineAnimationEndType.Anticipation01 || endTypeData.EndType == SlotMachineAnimationEndType.Anticipation02)
			{
				zoom_in_type = SlotMachineZoomInType.Anticipation;
			}
		}
		else
		{
			// A passed end type must exist in m_spin_end_type_weights, or First throws.
			endTypeData = m_spin_end_type_weights.First((EndTypeData x) => x.EndType == end_type);
		}
		WinningsPrimaryCurrency = 0;
		WinningsPremiumCurrency = 0;
		if (is_win)
		{
			if (winning_payout == null)
			{
				winning_payout = WeightedObjectHelper.get_random_weighted_entry(Payouts);
			}
			WinningsPrimaryCurrency = winning_payout.PrimaryCurrency;
			WinningsPremiumCurrency = winning_payout.PremiumCurrency;
			JackpotSlotMachinePayoutItems jackpotSlotMachinePayoutItems = winning_payout as JackpotSlotMachinePayoutItems;
			if (jackpotSlotMachinePayoutItems != null)
			{
				foreach (ItemCollectable rewardObject in jackpotSlotMachinePayoutItems.RewardObjects)
				{
					WinningsItems.Add(rewardObject.ItemCollectableID);
				}
			}
			if (FinalIcons == null)
			{
				FinalIcons = winning_payout.generate_payout_icons(endTypeData.EndType != SlotMachineAnimationEndType.Default);
			}
		}
		else if (FinalIcons == null)
		{
			// Losses draw from the free-spins weights, so a loss may show plain losing icons, add
			// meter points or trigger free spins.
			FinalIcons = get_random_free_spins_icons(endTypeData.EndType != SlotMachineAnimationEndType.Default);
		}
		JackpotSlotMachineIcon[,] spinIcons = generate_spin_icons(FinalIcons, endTypeData);
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.spin(spinIcons, endTypeData.EndType);
		CameraZoomOutType = zoom_out_type;
		MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_zoom_in(zoom_in_type);
		// Deducted on every call, including queued and forced outcomes.
		Spins--;
		// Statistics skip any call made while a Spin result is queued, even if that result was not
		// consumed, so scripted outcomes don't skew calibration.
		if (queued_spin_index < 0)
		{
			SpinCount++;
			// Position within the window, 1..RecalibrationFrequency. With frequency 10 and
			// SpinCount 23 it is 3, so the mean becomes (old x 2 + win) / 3; at SpinCount 30 it is
			// 10 and recalibration follows.
			int samples_in_window = SpinCount % RecalibrationFrequency;
			if (samples_in_window == 0)
			{
				samples_in_window = RecalibrationFrequency;
			}
			WinPercentage = (WinPercentage * (samples_in_window - 1) + (is_win ? 1f : 0f)) / samples_in_window;
			if (is_win)
			{
				WinningSpinCount++;
				samples_in_window = WinningSpinCount % RecalibrationFrequency;
				if (samples_in_window == 0)
				{
					samples_in_window = RecalibrationFrequency;
				}
				WinValueAverage = (WinValueAverage * (samples_in_window - 1) + winning_payout.WinValue) / samples_in_window;
			}
			update_value_recalibration(is_win);
		}
		m_last_payout = winning_payout;
		if (on_spin_result != null)
		{
			on_spin_result(is_win, false, winning_payout, endTypeData.EndType);
		}
	}

	/// <summary>
	/// Win-chance correction: desired 0.3, measured 0.2 and previous 0.3 give 0.4, then the clamp.
	/// The flag keeps the payout-weight branch from running again on losing spins while
	/// WinningSpinCount sits on a multiple.
	/// </summary>
	private void update_value_recalibration(bool winning_spin_count_changed)
	{
		if (SpinCount != 0 && SpinCount % RecalibrationFrequency == 0)
		{
			LastWinPercentageCalibration = DesiredWinPercentage - WinPercentage + LastWinPercentageCalibration;
			LastWinPercentageCalibration = Mathf.Clamp(LastWinPercentageCalibration, m_win_percentage_min, m_win_percentage_max);
			WinPercentage = 0f;
		}
		if (winning_spin_count_changed && WinningSpinCount != 0 && WinningSpinCount % RecalibrationFrequency == 0)
		{
			LastWinValueModifier = (DesiredWinValueAverage - WinValueAverage) * WIN_VALUE_WEIGHT_MODIFIER_CONVERSION_FACTOR;
			WinValueAverage = 0f;
			for (int i = 0; i < Payouts.Length; i++)
			{
				JackpotSlotMachinePayout jackpotSlotMachinePayout = Payouts[i];
				// Only dynamic payouts are reweighted; the others keep their weights.
				if (!jackpotSlotMachinePayout.IsWeightDynamic)
				{
					continue;
				}
				if (jackpotSlotMachinePayout.WinValue >= DesiredWinValueAverage)
				{
					jackpotSlotMachinePayout.Weight *= 1f + LastWinValueModifier;
				}
				else
				{
					jackpotSlotMachinePayout.Weight *= 1f - LastWinValueModifier;
				}
			}
		}
	}

	/// <summary>
	/// NumIcons of 0 or less gives a random losing combination, more than 3 gives null, 3 triggers
	/// free spins directly, and 1 or 2 add that many meter points. The icons come from the entry's
	/// payout.
	/// </summary>
	private JackpotSlotMachineIconType[] get_random_free_spins_icons(bool force_anticipation_placements)
	{
		FreeSpinsWeight randomWeightedEntry = WeightedObjectHelper.get_random_weighted_entry(m_free_spins_weights);
		if (randomWeightedEntry.NumIcons <= 0)
		{
			return generate_losing_payout_icons();
		}
		if (randomWeightedEntry.NumIcons > 3)
		{
			return null;
		}
		if (randomWeightedEntry.NumIcons == 3)
		{
			HasFreeSpins = true;
			if (on_free_spins_triggered != null)
			{
				on_free_spins_triggered("AllSymbols");
			}
		}
		else
		{
			add_free_spins_points(randomWeightedEntry.NumIcons);
		}
		return randomWeightedEntry.Payout.generate_payout_icons(force_anticipation_placements);
	}

	/// <summary>
	/// Records the value before adding, and raises the event on every addition while at or past the
	/// maximum.
	/// </summary>
	private void add_free_spins_points(int free_spins_points)
	{
		if (free_spins_points == 0)
		{
			return;
		}
		FreeSpinsPointsPrevious = FreeSpinsPoints;
		FreeSpinsPoints += free_spins_points;
		if (FreeSpinsPoints >= FreeSpinsPointsMax)
		{
			HasFreeSpins = true;
			if (on_free_spins_triggered != null)
			{
				on_free_spins_triggered("MeterFull");
			}
		}
	}

	/// <summary>
	/// Returns the first payout in Payouts order that matches the icons, or null.
	/// </summary>
	private JackpotSlotMachinePayout get_payout(JackpotSlotMachineIconType[] icons)
	{
		JackpotSlotMachinePayout[] payouts = Payouts;
		foreach (JackpotSlotMachinePayout jackpotSlotMachinePayout in payouts)
		{
			if (jackpotSlotMachinePayout.is_equal(icons))
			{
				return jackpotSlotMachinePayout;
			}
		}
		return null;
	}

	/// <summary>
	/// Rerolls all three icons until no payout matches, so at least one reachable non-paying
	/// combination must exist or the loop never ends.
	/// </summary>
	private JackpotSlotMachineIconType[] generate_losing_payout_icons()
	{
		JackpotSlotMachineIconType[] icons = new JackpotSlotMachineIconType[3];
		bool is_losing = false;
		do
		{
			icons[0] = WeightedObjectHelper.get_random_weighted_entry(m_icons).IconType;
			icons[1] = WeightedObjectHelper.get_random_weighted_entry(m_icons).IconType;
			icons[2] = WeightedObjectHelper.get_random_weighted_entry(m_icons).IconType;
			is_losing = true;
			JackpotSlotMachinePayout[] payouts = Payouts;
			foreach (JackpotSlotMachinePayout jackpotSlotMachinePayout in payouts)
			{
				if (jackpotSlotMachinePayout.is_equal(icons))
				{
					is_losing = false;
				}
			}
		}
		while (!is_losing);
		return icons;
	}

	private JackpotSlotMachineIcon[,] generate_spin_icons(JackpotSlotMachineIconType[] final_icons, EndTypeData end_type_data)
	{
		// Three columns by 30 rows; rows 0 and 1 stay null unless a final icon is placed there.
		JackpotSlotMachineIcon[,] spin_icons = new JackpotSlotMachineIcon[3, 30];
		for (int i = 0; i < spin_icons.GetLength(0); i++)
		{
			for (int j = 2; j < spin_icons.GetLength(1); j++)
			{
				spin_icons[i, j] = WeightedObjectHelper.get_random_weighted_entry(m_icons);
			}
		}
		if (final_icons != null)
		{
			for (int k = 0; k < 3; k++)
			{
				// If no icon of the final type exists, null is placed.
				JackpotSlotMachineIcon jackpotSlotMachineIcon = m_icons.FirstOrDefault((JackpotSlotMachineIcon x) => x.IconType == final_icons[k]);
				spin_icons[end_type_data.FinalIconColumns[k], end_type_data.FinalIconRows[k]] = jackpotSlotMachineIcon;
			}
		}
		return spin_icons;
	}

	private void on_main_screen_to_slot_machine_listener()
	{
		// Disables the current machine's Plow while the camera is on the slot machine; the reverse
		// transition enables it again.
		MachineProxy.CurrentMachine.Plow.disable();
	}

	private void on_slot_machine_to_main_screen_listener()
	{
		MachineProxy.CurrentMachine.Plow.enable();
	}

	private void on_before_save_listener()
	{
		save();
	}

	private bool get_next_double_or_nothing_result()
	{
		// Reads the entry, then advances the index; once the batch is exhausted a fresh batch is
		// built and read from index 0.
		int result_index = m_double_or_nothing_results_index++;
		if (!m_double_or_nothing_results.is_index_valid(result_index))
		{
			reset_double_or_nothing_results();
			result_index = m_double_or_nothing_results_index;
		}
		return m_double_or_nothing_results[result_index];
	}

	/// <summary>
	/// Keeps at most two of each outcome, so every batch ends with exactly two doubles and two
	/// losses.
	/// </summary>
	private void reset_double_or_nothing_results()
	{
		m_double_or_nothing_results_index = 0;
		m_double_or_nothing_results.Clear();
		for (int i = 0; i < DOUBLE_OR_NOTHING_RESULTS_COUNT; i++)
		{
			bool result;
			int max_same_results = 2;
			if (m_double_or_nothing_results.FindAll((bool x) => x == true).Count >= max_same_results)
			{
				result = false;
			}
			else if (m_double_or_nothing_results.FindAll((bool x) => !x).Count >= max_same_results)
			{
				result = true;
			}
			else
			{
				result = GameHelper.chance_check(DOUBLE_OR_NOTHING_CHANCE);
			}
			m_double_or_nothing_results.Add(result);
		}
	}

	private void load()
	{
		// New players start with the default scripted queue; others rebuild one result per saved
		// index, the same keys save writes with.
		if (StateScript.IsNewPlayer)
		{
			m_queued_spins.AddRange(m_default_queued_payouts);
		}
		else
		{
			int num_queued_payouts = PlayerPrefs.GetInt(NUM_QUEUED_PAYOUTS_SAVE_KEY, 0);
			for (int i = 0; i < num_queued_payouts; i++)
			{
				m_queued_spins.Add(new JackpotSlotMachineResult(i.ToString()));
			}
		}
		Spins = PlayerPrefs.GetInt(SPINS_SAVE_KEY, 0);
		FreeSpinsPoints = PlayerPrefs.GetInt(FREE_SPINS_POINTS_SAVE_KEY, 0);
		FreeSpinsPointsPrevious = FreeSpinsPoints;
		// Fixed settings: window of 10 spins, meter maximum 50, and a desired value average of 10
		// used only when no saved one exists.
		RecalibrationFrequency = 10;
		DesiredWinValueAverage = 10f;
		FreeSpinsPointsMax = 50;
		DoubleOrNothingSpinCount = PlayerPrefs.GetInt(DOUBLE_OR_NOTHING_SPIN_COUNT_SAVE_KEY, 0);
		SpinCount = PlayerPrefs.GetInt(SPIN_COUNT_SAVE_KEY, 0);
		WinningSpinCount = PlayerPrefs.GetInt(WINNING_SPIN_COUNT_SAVE_KEY, 0);
		// Without saved data the averages start at their targets, so the first window does not
		// swing the probabilities.
		WinPercentage = PlayerPrefs.GetFloat(WIN_PERCENTAGE_SAVE_KEY, DesiredWinPercentage);
		LastWinPercentageCalibration = PlayerPrefs.GetFloat(LAST_WIN_PERCENTAGE_SAVE_KEY, DesiredWinPercentage);
		WinValueAverage = PlayerPrefs.GetFloat(WIN_VALUE_AVERAGE_SAVE_KEY, DesiredWinValueAverage);
		DesiredWinValueAverage = PlayerPrefs.GetFloat(DESIRED_VALUE_AVERAGE_SAVE_KEY, DesiredWinValueAverage);
		LastWinValueModifier = PlayerPrefs.GetFloat(LAST_WIN_VALUE_MODIFIER_SAVE_KEY, 0f);
		Array.ForEach(Payouts, delegate(JackpotSlotMachinePayout x)
		{
			x.load();
		});
		// If any payout's default weight differs from the saved one, all weights go back to
		// defaults and the value statistics restart.
		for (int j = 0; j < Payouts.Length; j++)
		{
			if (Payouts[j].HasDefaultWeightChanged)
			{
				WinValueAverage = DesiredWinValueAverage;
				LastWinValueModifier = 0f;
				WinValueAverage = DesiredWinValueAverage;
				Array.ForEach(Payouts, delegate(JackpotSlotMachinePayout x)
				{
					x.Weight = x.DefaultWeight;
				});
				break;
			}
		}
		// The batch is restored only when its index key exists; otherwise a fresh batch is built.
		if (PlayerPrefs.HasKey(DOUBLE_OR_NOTHING_RESULTS_INDEX_SAVE_KEY))
		{
			m_double_or_nothing_results_index = PlayerPrefs.GetInt(DOUBLE_OR_NOTHING_RESULTS_INDEX_SAVE_KEY, 0);
			for (int k = 0; k < DOUBLE_OR_NOTHING_RESULTS_COUNT; k++)
			{
				m_double_or_nothing_results.Add(PlayerPrefHelper.load_bool(string.Format(DOUBLE_OR_NOTHING_RESULTS_ARRAY_SAVE_KEY, k.ToString())));
			}
		}
		else
		{
			reset_double_or_nothing_results();
		}
	}

	private void save()
	{
		// The queue count is stored so load knows how many indexed results to rebuild.
		PlayerPrefs.SetInt(NUM_QUEUED_PAYOUTS_SAVE_KEY, m_queued_spins.Count);
		for (int i = 0; i < m_queued_spins.Count; i++)
		{
			m_queued_spins[i].save(i.ToString());
		}
		PlayerPrefs.SetInt(SPINS_SAVE_KEY, Spins);
		PlayerPrefs.SetInt(FREE_SPINS_POINTS_SAVE_KEY, FreeSpinsPoints);
		PlayerPrefs.SetInt(DOUBLE_OR_NOTHING_SPIN_COUNT_SAVE_KEY, DoubleOrNothingSpinCount);
		PlayerPrefs.SetInt(SPIN_COUNT_SAVE_KEY, SpinCount);
		PlayerPrefs.SetInt(WINNING_SPIN_COUNT_SAVE_KEY, WinningSpinCount);
		PlayerPrefs.SetFloat(WIN_PERCENTAGE_SAVE_KEY, WinPercentage);
		PlayerPrefs.SetFloat(LAST_WIN_PERCENTAGE_SAVE_KEY, LastWinPercentageCalibration);
		PlayerPrefs.SetFloat(WIN_VALUE_AVERAGE_SAVE_KEY, WinValueAverage);
		PlayerPrefs.SetFloat(DESIRED_VALUE_AVERAGE_SAVE_KEY, DesiredWinValueAverage);
		PlayerPrefs.SetFloat(LAST_WIN_VALUE_MODIFIER_SAVE_KEY, LastWinValueModifier);
		Array.ForEach(Payouts, delegate(JackpotSlotMachinePayout x)
		{
			x.save();
		});
		PlayerPrefs.SetInt(DOUBLE_OR_NOTHING_RESULTS_INDEX_SAVE_KEY, m_double_or_nothing_results_index);
		for (int j = 0; j < DOUBLE_OR_NOTHING_RESULTS_COUNT; j++)
		{
			PlayerPrefHelper.save_bool(string.Format(DOUBLE_OR_NOTHING_RESULTS_ARRAY_SAVE_KEY, j.ToString()), m_double_or_nothing_results[j]);
		}
	}

	/// <summary>
	/// Only registers the singleton; the rest of the setup waits for init.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<JackpotSlotMachine>.Instance = this;
	}
}
