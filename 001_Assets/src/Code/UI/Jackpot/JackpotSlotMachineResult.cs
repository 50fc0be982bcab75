/*
 * A queued slot-machine outcome made of a result type plus either one icon or three. load and save
 * keep it in PlayerPrefs under keys built from a save id. Equality compares the type and each icon
 * in order, so results can be matched by value.
 */
using System;
using UnityEngine;

[Serializable]
public class JackpotSlotMachineResult
{
	private const string PAYOUT_QUEUE_SAVE_KEY_BASE = "SlotMachine::PayoutQueue[{0}]::{1}";
	private const string TYPE_SAVE_KEY = "Type";
	private const string ICON_0_SAVE_KEY = "Icon0";
	private const string ICON_1_SAVE_KEY = "Icon1";
	private const string ICON_2_SAVE_KEY = "Icon2";

	[SerializeField]
	private JackpotSlotMachineResultType m_result_type;
	[SerializeField]
	private JackpotSlotMachineIconType[] m_icons;

	public JackpotSlotMachineResult(JackpotSlotMachineResultType result_type, JackpotSlotMachineIconType[] icons)
	{
		ResultType = result_type;
		Icons = icons;
	}

	public JackpotSlotMachineResult(string save_id)
	{
		load(save_id);
	}

	public JackpotSlotMachineResultType ResultType
	{
		get
		{
			return m_result_type;
		}
		private set
		{
			m_result_type = value;
		}
	}

	public JackpotSlotMachineIconType[] Icons
	{
		get
		{
			return m_icons;
		}
		private set
		{
			m_icons = value;
		}
	}

	public void load(string save_id)
	{
		// For save_id "3", keys expand to forms like "SlotMachine::PayoutQueue[3]::Type"; a
		// missing key reads back as Invalid.
		ResultType = PlayerPrefHelper.get_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, TYPE_SAVE_KEY), JackpotSlotMachineResultType.Invalid);

		var icon_0 = load_icon(save_id, ICON_0_SAVE_KEY);
		var icon_1 = load_icon(save_id, ICON_1_SAVE_KEY);
		var icon_2 = load_icon(save_id, ICON_2_SAVE_KEY);

		// A result has three icons only when both Icon1 and Icon2 load as valid; otherwise only
		// Icon0 is kept.
		if (icon_1 == JackpotSlotMachineIconType.Invalid || icon_2 == JackpotSlotMachineIconType.Invalid)
		{
			Icons = new JackpotSlotMachineIconType[] { icon_0 };
		}
		else
		{
			Icons = new JackpotSlotMachineIconType[] { icon_0, icon_1, icon_2 };
		}
	}

	public JackpotSlotMachineIconType load_icon(string save_id, string icon_id)
	{
		return PlayerPrefHelper.get_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, icon_id), JackpotSlotMachineIconType.Invalid);
	}

	public void save(string save_id)
	{
		PlayerPrefHelper.set_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, TYPE_SAVE_KEY), ResultType);
		// Icons[0] must exist. Icon1 and Icon2 are written only for multi-icon results, and
		// indexing them requires such results to hold at least three icons.
		PlayerPrefHelper.set_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, ICON_0_SAVE_KEY), Icons[0]);

		if (Icons.Length > 1)
		{
			PlayerPrefHelper.set_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, ICON_1_SAVE_KEY), Icons[1]);
			PlayerPrefHelper.set_enum(string.Format(PAYOUT_QUEUE_SAVE_KEY_BASE, save_id, ICON_2_SAVE_KEY), Icons[2]);
		}
	}

	public override bool Equals(object obj)
	{
		JackpotSlotMachineResult jackpot_result = obj as JackpotSlotMachineResult;
		
		if (jackpot_result == null)
		{
			return false;
		}

		// Delegates to operator==, which compares contents rather than references.
		return this == jackpot_result;
	}

	public override int GetHashCode()
	{
		// The hash is the product of the type and each icon's enum value, so results equal under
		// operator== get the same hash.
		int hash_code = (int)ResultType;

		for (int i = 0; i < Icons.Length; i++)
		{
			hash_code *= (int)Icons[i];
		}

		return hash_code;
	}

	public static bool operator== (JackpotSlotMachineResult result1, JackpotSlotMachineResult result2)
	{
		// The same reference, including both being null, counts as equal; if only one is null,
		// they are unequal.
		if (System.Object.ReferenceEquals(result1, result2))
		{
			return true;
		}

		// The casts to object keep this null check from calling this operator again.
		if ((object)result1 == null || (object)result2 == null)
		{
			return false;
		}

		if (result1.ResultType != result2.ResultType)
		{
			return false;
		}

		if (result1.Icons.Length != result2.Icons.Length)
		{
			return false;
		}

		for (int i = 0; i < result1.Icons.Length; i++)
		{
			if (result1.Icons[i] != result2.Icons[i])
			{
				return false;
			}
		}

		return true;
	}

	public static bool operator != (JackpotSlotMachineResult result1, JackpotSlotMachineResult result2)
	{
		return !(result1 == result2);
	}
}
