using UnityEngine;
using System;

public abstract class IAPOfferAction : ScriptableObject
{
	public abstract bool initialize(string val);

	/** called when an attempted purchase has successfully gone through */
	public abstract void unlock_from_purchase();

	/** number of uses this item has (shouldn't be called if this item is an entitlement only item) */
	public abstract int get_num_consumables();

	/** name of type of entitlement, if any */
	public abstract string get_entitlement_description();

	#region virtual methods

	/** called if this item is an entitlement type and needs to unlock itself due to purchase without us intiating, like restoring a google transaction */
	public abstract bool unlock_from_update();

	/** used to determine if this player should be able to purchase this item; intended for entitlements only */
	public virtual bool can_purchase() { return true; }

	#endregion
	
	/// <summary>
	/// inherit is false, so each subclass must carry its own IAPOfferActionNameAttribute or it maps
	/// to the empty string.
	/// </summary>
	public string get_attribute_name()
	{
		Type t = this.GetType();
		Attribute[] attributes = Attribute.GetCustomAttributes(t, typeof(IAPOfferActionNameAttribute), false);

		if (attributes.Length != 1)
		{
			return string.Empty;
		}

		IAPOfferActionNameAttribute name_attrib = attributes[0] as IAPOfferActionNameAttribute;
		return name_attrib.OfferName;
	}
}

public abstract class IAPOfferActionConsumable : IAPOfferAction
{
	/// <summary>
	/// Consumables never unlock from an update, so restored purchases grant nothing for them.
	/// </summary>
	public sealed override bool unlock_from_update()
	{
		return false;
	}

	public sealed override string get_entitlement_description()
	{
		return string.Empty;
	}
}

public abstract class IAPOfferActionEntitlement : IAPOfferAction
{
	/// <summary>
	/// An entitlement can only be bought while it is not yet unlocked locally.
	/// </summary>
	public sealed override bool can_purchase()
	{
		return (!this.is_entitlement_unlocked());
	}

	protected abstract bool is_entitlement_unlocked();	//used to determine if the entitlement is unlocked already in client-side datastore

	/// <summary>
	/// Returning zero keeps entitlements out of get_consumable_info.
	/// </summary>
	public sealed override int get_num_consumables()
	{
		return 0;
	}
}

//this attribute lets us specify our purchasable currency/ingame items while allowing them to derive of each other.

[AttributeUsage(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : Attribute
{
	private string m_offer_name = string.Empty;

	public IAPOfferActionNameAttribute(string name)
	{
		this.m_offer_name = name;
	}

	public string OfferName
	{
		get { return this.m_offer_name; }
	}
}
