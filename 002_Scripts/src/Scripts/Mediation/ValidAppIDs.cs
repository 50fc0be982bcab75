/// <summary> Names of the per-build ids that AppIDs.has_string_id / get_string_id / get_app_id_name_by_enum look up. </summary>
public enum ValidAppIDs
{
	AdMobBannerID,
	AdMobInterstitialId,
	AndroidPublicKey,
	ChartboostID,
	ChartboostSignature,
	FacebookAudienceNetworkInterstitialID,
	InMobiBannerID,
	InMobiIncentivizedID,
	InMobiInterstitialID,
	MoPubBannerID,
	MoPubIncentivizedID,
	MoPubInterstitialID,
	PlayhavenID,
	PlayhavenSecret,
	TapjoyPayPerActionIDs,
	VungleAppID
}
