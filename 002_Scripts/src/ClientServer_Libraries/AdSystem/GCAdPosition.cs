//The older name of the banner positions (the GC ad plugins' own); the same values as AdSystemBannerPosition.
public static class GCAdPosition
{
	public const AdSystemBannerPosition GCAdPosition_Top = AdSystemBannerPosition.Top;
}
