// The Loading scene (the build's first scene): the Loading component with its text, which asks for the device
// permission, starts Leanplum and metrics on the advertiser id, waits for the variables and loads Main.
// Also the Resources assets that Loading is the first to use: the GlobalCoroutineManager prefab and AppInfo.
using UnityEngine;

public static class LoadingScene
{
	public const string NAME = "Loading";

	public static void register()
	{
		GameObject coroutines = StartBuilder.template(CoroutineManager.COROUTINE_MANAGER_NAME, typeof(CoroutineManager));
		for (int i = 0; i < CoroutineManager.NUM_COROUTINE_SLOTS; i++)
		{
			coroutines.AddComponent<CoroutineComponent>();
		}
		StartBuilder.register(CoroutineManager.COROUTINE_MANAGER_NAME, coroutines);

		// the app's version: 5.1, the newest Android version that the code's save migrations name
		AppInfo app_info = ScriptableObject.CreateInstance<AppInfo>();
		StartBuilder.set_fields(app_info, "m_version", 5.1f, "m_version_string", "5.1.0", "m_revision", 0, "m_revision_string", "0", "m_build_suffix", "");
		Resources.register(AppInfo.APP_INFO_FILENAME, app_info);
	}

	public static void build()
	{
		GameObject loading = StartBuilder.template(NAME);
		TextMesh loading_text = StartBuilder.child<TextMesh>(loading, "LoadingText");
		StartBuilder.set_field(loading.AddComponent<Loading>(), "m_loading_text", loading_text);
		StartBuilder.load(loading);
	}
}
