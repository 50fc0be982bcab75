/*
 * Holds a resource type and a signed amount. The pair can be set in the inspector and saved
 * through SaveSystemHelper under two keys derived from one base key. Each arithmetic operator
 * builds a new instance that keeps the left operand's type and combines only the amounts, so
 * neither operand changes.
 */
using UnityEngine;

[System.Serializable]
public class PlayerResourceChangeData
{
	[SerializeField] private PlayerResourceType m_player_resource_type;
	[SerializeField] private int m_amount;
	public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } private set { m_player_resource_type = value; } }
	public int Amount { get { return m_amount; } private set { m_amount = value; } }

	public PlayerResourceChangeData(string save_key)
	{
		// When nothing is saved, the type falls back to Invalid and the amount keeps its current
		// value, which is 0 for a new object.
		load(save_key);
	}

	public PlayerResourceChangeData(PlayerResourceType resource_type, int change_amount)
	{
		PlayerResourceType = resource_type;
		Amount = change_amount;
	}

	public static PlayerResourceChangeData operator +(PlayerResourceChangeData left_side, int right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount + right_side);
	}

	public static PlayerResourceChangeData operator +(PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		// The right side's type is ignored: a coins change of 5 plus a spins change of 3 gives a
		// coins change of 8.
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount + right_side.Amount);
	}

	public static PlayerResourceChangeData operator -(PlayerResourceChangeData left_side, int right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount - right_side);
	}

	public static PlayerResourceChangeData operator -(PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount - right_side.Amount);
	}

	public static PlayerResourceChangeData operator *(PlayerResourceChangeData left_side, int right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount * right_side);
	}

	public static PlayerResourceChangeData operator *(PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount * right_side.Amount);
	}

	public static PlayerResourceChangeData operator /(PlayerResourceChangeData left_side, int right_side)
	{
		// Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3; a zero
		// divisor throws DivideByZeroException.
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount / right_side);
	}

	public static PlayerResourceChangeData operator /(PlayerResourceChangeData left_side, PlayerResourceChangeData right_side)
	{
		return new PlayerResourceChangeData(left_side.PlayerResourceType, left_side.Amount / right_side.Amount);
	}

	public void save(string save_key)
	{
		SaveSystemHelper.set_enum(get_type_save_key(save_key), PlayerResourceType);
		SaveSystemHelper.set_int(get_change_amount_save_key(save_key), Amount);
	}

	public void load(string save_key)
	{
		PlayerResourceType = SaveSystemHelper.get_enum(get_type_save_key(save_key), PlayerResourceType.Invalid);
		// If the amount key is missing, the amount already held is kept rather than reset.
		Amount = SaveSystemHelper.get_int(get_change_amount_save_key(save_key), Amount);
	}

	public void copy(PlayerResourceChangeData other)
	{
		PlayerResourceType = other.PlayerResourceType;
		Amount = other.Amount;
	}

	public string get_type_save_key(string save_key)
	{
		// Example: base key "Reward" stores the type under "Reward::Type" and the amount under
		// "Reward::Amount".
		return save_key + "::Type";
	}

	public string get_change_amount_save_key(string save_key)
	{
		return save_key + "::Amount";
	}
}
