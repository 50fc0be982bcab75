//--------------------------------------------------------------------------
// Assets file for enumerations.
//--------------------------------------------------------------------------

// Denotes the root-level depth of the fly-off, used to determine layering and lifecycle of
// the fly-off. The screens depth is used for full screen fly-offs while the popups depth is used
// for fly-offs that display atop 
public enum FlyoffDepth
{
	/// <summary>
	/// Invalid is 0, so default(FlyoffDepth) and any unset field read as Invalid.
	/// </summary>
	Invalid,

	Screens, // Default

	Popups,
}

/// <summary>
/// Specific resources that can be processed or of interest.
/// Add new types as you see fit.
/// </summary>
public enum PlayerResourceType
{
	Invalid,
	
	PrimaryCurrency,
	
	PremiumCurrency,
	
	SpinWheelPrizes,

	SpinWheelSpins
}

/// <summary>
/// Used by the new SaveSystem to create keys for sub-categories
/// </summary>
public enum SaveKeyType
{
	/// <summary>
	/// Members take implicit values from 0 in order, so inserting one shifts every value after it.
	/// SaveSystemHelper passes Other for its plain keys.
	/// </summary>
	Other, // Anything that doesn't fit in the following categories; all PlayerPrefs keys go in this category
	BitArray, // Saving/restoring a bit array that is not a transform
	Vector3, // Saving/restoring a vector3 that is not a transform
	Transform, // Saving/restoring a transform
	Position, // This is a component of a transform - easier to have different functions for each though, else we're telling the user to create seperate save keys for each
	Rotation,
	Scale
}

/// <summary>
/// Seasonal content themes.
/// </summary>
public enum SeasonalContentThemeType
{
	/// Invalid (Default).
	Invalid = 0,

	/// CD-95 First seasonal theme.
	Theme01 = 1,

	/// <summary>
	/// Values 2 to 11 are not defined, so Enum.IsDefined rejects them, and get_enum returns its
	/// default for such a stored number.
	/// </summary>
	Theme12 = 12,
}
