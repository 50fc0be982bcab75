// The NGUI root of the Main scene: UIRoot (1280 virtual pixels tall) with its UI camera (orthographic, layer 9, above
// the game camera, UICamera turning touches into OnPress/OnClick), the parents that the UI managers put their views
// under (DialogManager's dialogs, PopupManager's popup places, the HUD, the debug widget and the FPS counter), and the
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
		build_debug_widget(camera_object);
		return camera_object;
	}

	// the debug menu (WidgetDebug: shown by its init in development builds): the debug button (left, above the HUD's
	// rows), the drop-down list of cheats (it opens above the button), the up/down paging buttons, an info label; and the
	// FPS counter (FpsTrackerUI, that the debug menu's FPS item turns on)
	private static void build_debug_widget(GameObject parent)
	{
		GameObject debug = panel(parent, "WidgetDebug", 100);
		UIAnchor primary = StartBuilder.child<UIAnchor>(debug, "AnchorPrimary");
		primary.side = UIAnchor.Side.BottomLeft;
		UIAnchor secondary = StartBuilder.child<UIAnchor>(debug, "AnchorSecondary");
		secondary.side = UIAnchor.Side.BottomRight;
		GameObject debug_button = button(primary.gameObject, "DebugButton", 80, 80, 1);
		debug_button.transform.localPosition = new Vector3(40f, 250f, 0f);
		debug_button.AddComponent<UIButtonAction>();
		GCPopupList popup_list = StartBuilder.child<GCPopupList>(primary.gameObject, "DebugPopupList");
		popup_list.transform.localPosition = new Vector3(90f, 800f, 0f);
		UILabel info = label(secondary.gameObject, "InfoLabel", "", 1);
		info.gameObject.SetActive(false);
		WidgetDebugCoinDozer widget = debug.AddComponent<WidgetDebugCoinDozer>();
		popup_list.onChange.Add(new EventDelegate(widget.on_menu_item_selected));
		StartBuilder.set_fields(widget, "m_popup_list", popup_list, "m_panel", debug.GetComponent<UIPanel>(),
			"m_button_down", paging_button(primary.gameObject, "ButtonDown"), "m_button_up", paging_button(primary.gameObject, "ButtonUp"),
			"m_anchor_primary", primary, "m_anchor_secondary", secondary, "m_label_info", info,
			"m_repeater_click_rate", 0.1f, "m_repeater_delay", 0.5f);
		StartBuilder.child(parent, "FpsCounter", typeof(FpsTrackerUI));
	}

	private static UISprite paging_button(GameObject parent, string name)
	{
		GameObject go = button(parent, name, 40, 40, 2);
		go.AddComponent<UIButtonAction>();
		return go.GetComponent<UISprite>();
	}

	// the debug widget's buttons call its handlers (the prefab's NGUI button events), wired on the loaded scene
	public static void wire_debug_widget(GameObject scene)
	{
		WidgetDebug widget = scene.GetComponentInChildren<WidgetDebug>(true);
		Transform anchor = widget.transform.Find("AnchorPrimary");
		anchor.Find("DebugButton").GetComponent<UIButtonAction>().m_button_action += widget.on_debug_click;
		anchor.Find("ButtonUp").GetComponent<UIButtonAction>().m_button_action += widget.on_up_click;
		anchor.Find("ButtonDown").GetComponent<UIButtonAction>().m_button_action += widget.on_down_click;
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
