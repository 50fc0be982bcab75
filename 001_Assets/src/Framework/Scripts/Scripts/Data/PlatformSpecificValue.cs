using System;
using UnityEngine;

/// <summary>
/// IEquatable lets each slot be compared with InvalidValue through Equals.
/// </summary>
[System.Serializable]
public abstract class PlatformSpecificValue<T> where T : IEquatable<T>
{
    [SerializeField] T m_default;
    [SerializeField] T m_ios;
    [SerializeField] T m_iphone;
    [SerializeField] T m_iphone_pro;
    [SerializeField] T m_ipad;
    [SerializeField] T m_ipad_pro;
    [SerializeField] T m_android;
    [SerializeField] T m_google;
    [SerializeField] T m_amazon;

	/// <summary>
	/// This invalid value is used when a value does not apply to another platform
	/// Example:
	///		Relative_Size has a Default value (1.0) 
	///		It does not have any others
	///		The others are getting set to InvalidValue so the code can distinguish what platforms have a specialized value
	/// </summary>
	public abstract T InvalidValue { get; }

	/// <summary>
	/// The abstract InvalidValue is called from the constructor, so a subclass must return it
	/// without relying on its own fields.
	/// </summary>
	public PlatformSpecificValue()
	{
		m_default			= InvalidValue;
		m_ios				= InvalidValue;
		m_iphone			= InvalidValue;
		m_iphone_pro		= InvalidValue;
		m_ipad				= InvalidValue;
		m_ipad_pro			= InvalidValue;
		m_android			= InvalidValue;
		m_google			= InvalidValue;
		m_amazon			= InvalidValue;
	}

    public T Value
    {
        get
        {
			// Fallback order on iOS is iphone_pro, iphone, ios, then default. iPad uses ipad_pro,
			// ipad, ios, then default. Android uses amazon or google, then android, then default.
			// Any other platform gets m_default.
			T value = m_default;

			// Start off with the default value, just in case something goes wrong
			// Next, test if it's a specific value, otherwise override the value with a more generalized value
	        switch (Platforms.platform)
            {
                case Platform.iOS:
                    // The pro slot is used only in pro builds. A free build goes straight to
                    // m_iphone.
                    if (CoinDozerPlatforms.IsPro  && !m_iphone_pro.Equals(InvalidValue))
                    {
                        value = m_iphone_pro;
                    }
                    else if (!m_iphone.Equals(InvalidValue))
                    {
                        value = m_iphone;
                    }
                    else if (!m_ios.Equals(InvalidValue))
                    {
                        value = m_ios;
                    }
                    break;

                case Platform.iPad:
                    if (CoinDozerPlatforms.IsPro && !m_ipad_pro.Equals(InvalidValue))
                    {
                        value = m_ipad_pro;
                    }
                    else if (!m_ipad.Equals(InvalidValue))
                    {
                        value = m_ipad;
                    }
                    else if (!m_ios.Equals(InvalidValue))
                    {
                        value = m_ios;
                    }
                    break;

                case Platform.Android:
                    if      (Platforms.IsAmazon && !m_amazon.Equals(InvalidValue))
                    {
                        value = m_amazon;
                    }
                    else if (!Platforms.IsAmazon && !m_google.Equals(InvalidValue))
                    {
                        value = m_google;
                    }
                    else if (!m_android.Equals(InvalidValue))
                    {
                        value = m_android;
                    }
                    break;
    		}

            return value;
        }
    }

	/// <summary>
	/// Only m_default decides validity. A value set for one platform alone still reports invalid.
	/// </summary>
	public bool IsValid
	{
		get { return !m_default.Equals(InvalidValue);}
	}

    public override string ToString()
    {
        return IsValid ? Value.ToString() : "Invalid";
    }
}
