// SDK stand-ins (stubs/ThirdParty): own code.
// Stands in for the device's Java side as a whole: register_all() registers every com.dalratec.* Java class stand-in
// with the engine stand-in's AndroidJavaRegistry, so the game's AndroidJavaClass / AndroidJavaObject calls reach them.
// The start calls it once, before the game's first Java call.
using UnityEngine;

public static class AndroidPlugins
{
	public static void register_all()
	{
		// ad networks
		AndroidJavaRegistry.register(com.dalratec.GCAdColonyAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCAdColonyAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCAdMobAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCAdMobAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCAppLovinAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCAppLovinAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCChartboostAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCChartboostAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCFacebookANAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCFacebookANAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCInMobiAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCInMobiAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCMoPubAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCMoPubAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCPlayHavenAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCPlayHavenAndroid));
		AndroidJavaRegistry.register(com.dalratec.GCVungleAndroid.JAVA_CLASS_NAME, typeof(com.dalratec.GCVungleAndroid));

		// device and native utilities
		AndroidJavaRegistry.register(com.dalratec.DeviceUtilities.JAVA_CLASS_NAME, typeof(com.dalratec.DeviceUtilities));
		AndroidJavaRegistry.register(com.dalratec.Logger.JAVA_CLASS_NAME, typeof(com.dalratec.Logger));
		AndroidJavaRegistry.register(com.dalratec.MarketUtilities.JAVA_CLASS_NAME, typeof(com.dalratec.MarketUtilities));
		AndroidJavaRegistry.register(com.dalratec.AutomationUtilities.JAVA_CLASS_NAME, typeof(com.dalratec.AutomationUtilities));
		AndroidJavaRegistry.register(com.dalratec.GooglePlayServicesActivityListener.JAVA_CLASS_NAME, typeof(com.dalratec.GooglePlayServicesActivityListener));
		AndroidJavaRegistry.register(com.dalratec.AndroidBroadcastHandler.JAVA_CLASS_NAME, typeof(com.dalratec.AndroidBroadcastHandler));

		// local notifications (stubs/ThirdParty/LocalNotifications.cs, written beside these by the notifications work)
		com.dalratec.LocalNotifications.register();
	}
}
