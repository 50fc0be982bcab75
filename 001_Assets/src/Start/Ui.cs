// The NGUI root of the Main scene: UIRoot (1280 virtual pixels tall) with its UI camera (orthographic, layer 9, above
// the game camera, UICamera turning touches into OnPress/OnClick), the parents that the UI managers put their views
// under (DialogManager's dialogs, PopupManager's popup places, the HUD, the debug widget), and the
// widget helpers that the other builders use for panels, sprites, labels and buttons.
using UnityEngine;

public static class Ui
{
	public const int LAYER = 9;
	public const int MANUAL_HEIGHT = 1280;

	// the UI root under the scene root; returns the UI camera's object, the parent of the UI's panels
	public static GameObject build_root(GameObject scene_root)
	{
		GameObject root = StartBuilder.child(scene_root, "UIRoot");
		root.layer = LAYER;
		root.AddComponent<UIRoot>().manualHeight = MANUAL_HEIGHT;
		GameObject camera_object = StartBuilder.child(root, "UICamera");
		Camera camera = camera_object.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		camera.nearClipPlane = -10f;
		camera.farClipPlane = 10f;
		camera.cullingMask = 1 << LAYER;
		camera.depth = 1f;
		camera.clearFlags = CameraClearFlags.Depth;
		camera_object.AddComponent<UICamera>();

		// PopupManager's places: Center, BottomLeft, BottomRight (PopupManager.PopupLocations order)
		GameObject popups = panel(camera_object, "Popups", 50);
		PopupManager popup_manager = popups.AddComponent<PopupManager>();
		System.Type location_type = StartBuilder.element_type(typeof(PopupManager), "m_popup_location_data");
		StartBuilder.set_list(popup_manager, "m_popup_location_data",
			popup_location(location_type, popups, PopupManager.PopupLocations.Center, 0f, 0f),
			popup_location(location_type, popups, PopupManager.PopupLocations.BottomLeft, -300f, -500f),
			popup_location(location_type, popups, PopupManager.PopupLocations.BottomRight, 300f, -500f));

		// dialogs are loaded under DialogManager's object
		panel(camera_object, "Dialogs", 20).AddComponent<DialogManager>();
		// the debug menu (WidgetDebug, that Main.init reaches through Instance; its init hides it in every build)
		StartBuilder.child(camera_object, "WidgetDebug", typeof(WidgetDebugCoinDozer));
		return camera_object;
	}

	private static object popup_location(System.Type type, GameObject parent, PopupManager.PopupLocations location, float x, float y)
	{
		GameObject target = StartBuilder.child(parent, "Popup" + location);
		target.transform.localPosition = new Vector3(x, y, 0f);
		return StartBuilder.value(type, "location", location, "popup_target", target.transform);
	}

	public static GameObject panel(GameObject parent, string name, int depth)
	{
		GameObject go = StartBuilder.child(parent, name);
		go.layer = LAYER;
		go.AddComponent<UIPanel>().depth = depth;
		return go;
	}

	public static UISprite sprite(GameObject parent, string name, int width, int height, int depth)
	{
		UISprite sprite = StartBuilder.child<UISprite>(parent, name);
		sprite.gameObject.layer = LAYER;
		sprite.width = width;
		sprite.height = height;
		sprite.depth = depth;
		return sprite;
	}

	public static UILabel label(GameObject parent, string name, string text, int depth)
	{
		UILabel label = StartBuilder.child<UILabel>(parent, name);
		label.gameObject.layer = LAYER;
		label.text = text;
		label.depth = depth;
		return label;
	}

	// a tappable widget: a sprite with a BoxCollider fitted to it
	public static GameObject button(GameObject parent, string name, int width, int height, int depth)
	{
		UISprite sprite = Ui.sprite(parent, name, width, height, depth);
		sprite.gameObject.AddComponent<BoxCollider>();
		sprite.ResizeCollider();
		return sprite.gameObject;
	}
}
