//Where the banner sits on the screen; the native banner plugins take it as an int.
public enum AdSystemBannerPosition
{
	Top,
	Bottom
}
