using System;
using UnityEngine;

/// <summary>
/// A player resource is currency that needs to be tracked.
/// For instance, coins & dozer dollars (premium currency) are
/// player resources you can use in-game to purchase things.
/// </summary>
public class PlayerResource : MonoBehaviour
{
	/// <summary>
	/// {0} is m_identifier. The same key names the registry value and the saved value.
	/// </summary>
	private const string AMOUNT_SAVE_KEY = "PlayerResource.{0}.Amount";

	/// <summary>
	/// Player resource changed event. #1 parameter is the resource type, #2 parameter is the new amount, #3 parameter is the change in amount.
	/// </summary>
	public static event Action<PlayerResourceType, int, int> on_player_resource_changed_event;

	[SerializeField] private string m_identifier;
	[SerializeField] private PlayerResourceType m_player_resource_type;
	[SerializeField] private string m_name_singular;
	[SerializeField] private string m_name_plural;
	[SerializeField] private int m_default_amount;

	private NamedValueInt m_amount;

	public virtual PlayerResourceType PlayerResourceType
	{
		get { return m_player_resource_type; }
	}

	public virtual int Amount
	{
		get { return m_amount.Value; }
		protected set { m_amount.Value = value; }
	}

	public string NameSingular
	{
		get { return m_name_singular; }
	}

	public string NamePlural
	{
		get { return m_name_plural; }
	}

	public void init()
	{
		// The registry value must exist before load(), because the Amount setter writes through
		// m_amount.
		m_amount = NamedValueRegistry.Root.set_int(string.Format(AMOUNT_SAVE_KEY, m_identifier));
		Main.on_before_save_event += on_before_save_listener;
		load();
	}

	/// <summary>
	/// Tests if this resource has enough of the specified resource to spend 
	/// </summary>
	/// <returns><c>true</c>, if this resource contains the specified amount, <c>false</c> otherwise.</returns>
	public bool has_amount(int quantity)
	{
		// An equal amount counts as enough. Example: Amount 5 with quantity 5 returns true.
		return Amount >= quantity;
	}

	/// <summary>
	/// Changes the amount of this PlayerResource by the specified amount.
	/// Use a negative number to subtract this resource by the specified amount.
	/// </summary>
	/// <param name="delta">The difference to modify this resource by.</param>
	public virtual void change_amount(int delta)
	{
		// A zero delta raises no event. The result is not clamped, so a negative delta larger than
		// Amount leaves it below zero.
		if (delta == 0)
		{
			return;
		}

		Amount += delta;

		if (on_player_resource_changed_event != null)
		{
			// Sends the new total and the delta. Example: 100 changed by -30 sends (type, 70,
			// -30).
			on_player_resource_changed_event(this.PlayerResourceType, Amount, delta);
		}
	}

	protected virtual void save()
	{
		SaveSystemHelper.set_int(string.Format(AMOUNT_SAVE_KEY, m_identifier), Amount);
	}

	protected virtual void load()
	{
		int amount = SaveSystemHelper.get_int(string.Format(AMOUNT_SAVE_KEY, m_identifier), m_default_amount);

		Amount = amount;
	}

	private void on_before_save_listener()
	{
		save();
	}
}
