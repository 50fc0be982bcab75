/*
 * Describes one slot-machine payout: the icons that win, the filler icons for the other reels, a
 * weight for weighted selection, and the currency amounts. Awake registers the currency amounts as
 * named values read from AB variables. load and save keep the weight and default weight in
 * PlayerPrefs under m_save_key. load also flags when the AB default weight differs from the one
 * last saved. generate_payout_icons builds a three-icon reel line for this payout, and is_equal
 * tests whether a line contains its winning icons.
 */
using UnityEngine;

public class JackpotSlotMachinePayout : MonoBehaviour, IWeightedObject
{
	private const string PRIMARY_CURRENCY_NAMED_VALUE 					= "Payout.{0}.PrimaryCurrency";
	private const string PREMIUM_CURRENCY_NAMED_VALUE 					= "Payout.{0}.PremiumCurrency";
	private const string SLOT_MACHINE_PAYOUT_LEANPLUM_VARIABLE 			= "Jackpot.SlotMachine.Payouts.{0}{1}";
	private const string DEFAULT_WEIGHT_LEANPLUM_ID_SUFFIX 				= ".DefaultWeight";
	private const string PRIMARY_CURRENCY_LEANPLUM_ID_SUFFIX 			= ".PrimaryCurrency";
	private const string PREMIUM_CURRENCY_LEANPLUM_ID_SUFFIX 			= ".PremiumCurrency";
	private const string WEIGHT_SAVE_KEY 								= "SlotMachine::Payout::{0}::Weight";
	private const string DEFAULT_WEIGHT_SAVE_KEY 						= "SlotMachine::Payout::{0}::DefaultWeight";

	[SerializeField]
	private JackpotSlotMachineIconType[] m_winning_icons;
	[SerializeField]
	private JackpotSlotMachineIconType[] m_filler_icons;
	[SerializeField]
	private string m_leanplum_id;
	[SerializeField]
	private string m_save_key;
	[SerializeField]
	private int m_win_value;
	[SerializeField]
	private bool m_excluded_from_free_spins_sequence;
	[SerializeField]
	private float m_weight;
	[SerializeField]
	private float m_default_weight;

	private NamedValueInt m_primary_currency;
	private NamedValueInt m_premium_currency;

	public static JackpotSlotMachineWeightType WeightType { get; set; }
	public bool HasDefaultWeightChanged { get; private set; }

	public string LeanplumID
	{
		get
		{
			return m_leanplum_id;
		}
	}

	public bool IsWeightDynamic
	{
		get
		{
			return !string.IsNullOrEmpty(m_leanplum_id);
		}
	}

	public int PrimaryCurrency
	{
		get
		{
			return m_primary_currency.Value;
		}
	}

	public int PremiumCurrency
	{
		get
		{
			return m_premium_currency.Value;
		}
	}

	public int WinValue
	{
		get
		{
			return m_win_value;
		}
	}

	public float Weight
	{
		get
		{
			// The free-spins exclusion applies only when the weight is read; the setter stores the
			// raw value.
			if (WeightType == JackpotSlotMachineWeightType.FreeSpinsSequence &&
			    m_excluded_from_free_spins_sequence)
			{
				return 0.0f;
			}
			
			return m_weight;
		}
		set
		{
			m_weight = value;
		}
	}

	public float DefaultWeight
	{
		get
		{
			return m_default_weight;
		}
		private set
		{
			m_default_weight = value;
		}
	}

	public JackpotSlotMachineIconType[] WinningIcons
	{
		get
		{
			return m_winning_icons;
		}
	}

	public void load()
	{
		if (string.IsNullOrEmpty(m_save_key))
		{
			// Payout not saved
			return;
		}

		// This is read before DefaultWeight is replaced below, so a weight that was never saved
		// falls back to the serialized default.
		Weight = PlayerPrefs.GetFloat(string.Format(WEIGHT_SAVE_KEY, m_save_key), DefaultWeight);

		if (string.IsNullOrEmpty(m_leanplum_id))
		{
			DefaultWeight = 0;
		}
		else
		{
			// The default saved last time, or the current one if none was saved, is compared with
			// the fresh AB value; save() stores the new default so the next load compares against
			// it.
			float old_default_weight = PlayerPrefs.GetFloat(string.Format(DEFAULT_WEIGHT_SAVE_KEY, m_save_key), DefaultWeight);

			DefaultWeight = ABVariables.get_float(string.Format(SLOT_MACHINE_PAYOUT_LEANPLUM_VARIABLE, m_leanplum_id, DEFAULT_WEIGHT_LEANPLUM_ID_SUFFIX));

			HasDefaultWeightChanged = !Mathf.Approximately(DefaultWeight, old_default_weight);
		}
	}

	public void save()
	{
		if (string.IsNullOrEmpty(m_save_key))
		{
			// Payout not saved
			return;
		}

		PlayerPrefs.SetFloat(string.Format(WEIGHT_SAVE_KEY, m_save_key), Weight);
		PlayerPrefs.SetFloat(string.Format(DEFAULT_WEIGHT_SAVE_KEY, m_save_key), DefaultWeight);
	}

	public bool is_equal(JackpotSlotMachineIconType[] icons)
	{
		// Each icon in the argument removes at most one matching copy, so every winning icon must
		// be covered and extra icons are ignored. Example: winning {A, A} with icons {A, B, A}
		// gives true; with {A, B, C} one A remains, so it gives false.
		var winning_icons_array = new System.Collections.Generic.List<JackpotSlotMachineIconType>(m_winning_icons);

		for (int i = 0; i < icons.Length; i++)
		{
			if (winning_icons_array.Contains(icons[i]))
			{
				winning_icons_array.Remove(icons[i]);
			}
		}

		return winning_icons_array.Count == 0;
	}

	public JackpotSlotMachineIconType[] generate_payout_icons(bool force_anticipation_placements)
	{
		JackpotSlotMachineIconType[] payout_icons = new JackpotSlotMachineIconType[3];

		if (m_winning_icons.Length == 1)
		{
			// With anticipation, a single winning icon goes in the middle slot.
			int index = force_anticipation_placements ? 1 : payout_icons.get_random_index();

			payout_icons[index] = m_winning_icons[0];
		}
		else if (m_winning_icons.Length == 2)
		{
			int double_index;

			if (force_anticipation_placements)
			{
				// double_index is the slot that gets no winning icon. With anticipation it is 0 or
				// 2, so the pair always includes the middle slot; for example, 2 fills slots 0 and
				// 1 with winning icons 0 and 1.
				double_index = GameHelper.chance_check(0.5f) ? 0 : 2;
			}
			else
			{
				double_index = payout_icons.get_random_index();
			}

			for (int i = 0, j = 0; i < payout_icons.Length; i++)
			{
				if (i != double_index)
				{
					payout_icons[i] = m_winning_icons[j++];
				}
			}
		}
		else if (m_winning_icons.Length >= 3)
		{
			System.Array.Copy(m_winning_icons, payout_icons, 3);
		}
		// else, no winning icons set, which results in a random filler payout

		for (int i = 0; i < payout_icons.Length; i++)
		{
			// Any slot still Invalid gets a filler entry, so filler icons complete partial wins.
			if (payout_icons[i] == JackpotSlotMachineIconType.Invalid)
			{
				payout_icons[i] = m_filler_icons.get_random_entry();
			}
		}
			
		return payout_icons;
	}

	private void Awake()
	{
		// Currency amounts come from AB variables, defaulting to 0, and are registered under names
		// built from m_save_key, such as "Payout.{key}.PrimaryCurrency".
		var primary_currency_leanplum_id = string.Format(SLOT_MACHINE_PAYOUT_LEANPLUM_VARIABLE, m_leanplum_id, PRIMARY_CURRENCY_LEANPLUM_ID_SUFFIX);

		m_primary_currency = NamedValueRegistry.Root.set_int(string.Format(PRIMARY_CURRENCY_NAMED_VALUE, m_save_key), ABVariables.get_int(primary_currency_leanplum_id, 0));

		var premium_currency_leanplum_id = string.Format(SLOT_MACHINE_PAYOUT_LEANPLUM_VARIABLE, m_leanplum_id, PREMIUM_CURRENCY_LEANPLUM_ID_SUFFIX);

		m_premium_currency = NamedValueRegistry.Root.set_int(string.Format(PREMIUM_CURRENCY_NAMED_VALUE, m_save_key), ABVariables.get_int(premium_currency_leanplum_id, 0));
	}
}
