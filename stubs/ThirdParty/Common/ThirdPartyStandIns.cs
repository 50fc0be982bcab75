// SDK stand-ins (stubs/ThirdParty): own code.
// Stands in for no SDK: host- and test-facing reset of every stand-in in this assembly, the counterpart of the engine
// stand-in's Engine.reset(). reset_all() forgets what the SDKs and the device's Java side hold in memory (connections,
// started states, defined variables, listeners the game added, pending answers, cached ads, test hooks not used yet,
// listed prices), so a test can start the game again in the same process. Files in the data folder stay, as they
// would on a device. After Engine.reset() the start registers the Java classes again (AndroidPlugins.register_all).
public static class ThirdPartyStandIns
{
	public static void reset_all()
	{
		ThirdParty.SdkCallbacks.reset();
		ThirdParty.DataFolder.reset();
		ThirdParty.StoreCatalog.reset();
		TapjoyUnity.Tapjoy.reset();
		GoogleIAB.reset();
		com.amazon.device.iap.cpt.AmazonIapV2Impl.reset();
		GooglePlayGames.PlayGamesPlatform.reset();
		LeanplumSDK.Leanplum.reset();
		AppsFlyer.reset();
		com.dalratec.GCAdColonyAndroid.instance().reset_plugin();
		com.dalratec.GCAdMobAndroid.instance().reset_plugin();
		com.dalratec.GCAppLovinAndroid.instance().reset_plugin();
		com.dalratec.GCChartboostAndroid.instance().reset_plugin();
		com.dalratec.GCFacebookANAndroid.instance().reset_plugin();
		com.dalratec.GCInMobiAndroid.instance().reset_plugin();
		com.dalratec.GCMoPubAndroid.instance().reset_plugin();
		com.dalratec.GCPlayHavenAndroid.instance().reset_plugin();
		com.dalratec.GCVungleAndroid.instance().reset_plugin();
		com.dalratec.AndroidBroadcastHandler.reset();
		com.dalratec.Logger.reset();
	}
}
