// The Loading scene (the build's first scene): the Loading component with its text, which asks for the device
// permission, starts Leanplum and metrics on the advertiser id, waits for the variables and loads Main.
using UnityEngine;

public static class LoadingScene
{
	public static void build()
	{
		GameObject loading = new GameObject("Loading");
		loading.SetActive(false);
		TextMesh loading_text = new GameObject("LoadingText").AddComponent<TextMesh>();
		loading_text.transform.parent = loading.transform;
		StartBuilder.set_field(loading.AddComponent<Loading>(), "m_loading_text", loading_text);
		loading.SetActive(true);
	}
}
