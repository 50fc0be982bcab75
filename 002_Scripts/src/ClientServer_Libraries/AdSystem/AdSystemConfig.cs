using System.Collections.Generic;
using UnityEngine;

//The ad system's build settings: the SDK wrappers it brings up and how long a banner shows before the next one.
public static class AdSystemConfig
{
	//Resources folder holding wrapper assets that carry their own settings (e.g. the internal and remove-ads banners)
	private const string AD_SDK_ASSETS_PATH = "AdSDKs";

	//Seconds a banner stays up before the banner cycle moves on
	public static double BannerCycleRefreshFrequency
	{
		get { return 30.0; }
	}

	//The wrappers of the ad networks in the Android build, then any wrapper assets in Resources/AdSDKs
	public static IEnumerable<AdWrapperBase> AdSDKs
	{
		get
		{
			yield return ScriptableObject.CreateInstance<AdMobAdapter>();
			yield return ScriptableObject.CreateInstance<AdColonyAdapter>();
			yield return ScriptableObject.CreateInstance<AppLovinAdapter>();
			yield return ScriptableObject.CreateInstance<ChartboostAdapter>();
			yield return ScriptableObject.CreateInstance<FacebookANAdapter>();
			yield return ScriptableObject.CreateInstance<InMobiAdapter>();
			yield return ScriptableObject.CreateInstance<MoPubAdapter>();
			yield return ScriptableObject.CreateInstance<PlayHavenAdapter>();
			yield return ScriptableObject.CreateInstance<VungleAdapter>();
			yield return ScriptableObject.CreateInstance<TapjoyAdapter>();

			foreach (Object asset in Resources.LoadAll(AD_SDK_ASSETS_PATH, typeof(AdWrapperBase)))
			{
				AdWrapperBase wrapper = asset as AdWrapperBase;
				if (wrapper != null)
					yield return wrapper;
			}
		}
	}
}
