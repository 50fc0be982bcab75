using System;

/// <summary>
/// This is an attribute which by default will be set in all IAPOfferActions
/// which can be of use with names which are used to convert a string into a
/// IAPOfferAction for use with xml files and the like.
/// </summary>
[AttributeUsageAttribute(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : Attribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="IAPOfferActionNameAttribute"/> class.
	/// </summary>
	/// <param name='name'>
	/// The IAPOfferActionName name.
	/// </param>
	public IAPOfferActionNameAttribute(string name)
	{
		// The stored name is what bundle data uses to pick an action class, for example "Coins"
		// selects IAPOfferActionCoins.
		m_name = name;
	}

	/// <summary>
	/// Must be unique across actions so that a name resolves to exactly one class.
	/// </summary>
	public string	m_name;
}
