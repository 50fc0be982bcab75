/// <summary>
/// Device platform, compared with Platforms.platform. One member per platform; the other spellings the files use are
/// aliases of it. Amazon is a store, not a device: an Amazon build runs on Android (Platforms.IsAmazon tells the
/// store), so Platforms.platform is never Platform.Amazon. UNKNOWN_TABLET is a tablet that is neither iPad nor Android.
/// </summary>
public enum Platform
{
	Android,
	IPhone,
	IPad,
	OSX,
	Ouya,
	Ps4,
	Amazon,
	UNKNOWN_TABLET,

	ANDROID = Android,
	AMAZON_ANDROID = Android,

	iPhone = IPhone,
	IPHONE = IPhone,
	Iphone = IPhone,
	ios_iphone = IPhone,
	iOS = IPhone,
	IOS = IPhone,
	Ios = IPhone,

	iPad = IPad,
	IPAD = IPad,
	Ipad = IPad,
	ios_ipad = IPad,
	TOUCH_IPAD = IPad,
	IOS_PAD = IPad,
	iPhonePad = IPad,
	iOS_TABLET = IPad,
	IosTablet = IPad,

	MacOSX = OSX
}
