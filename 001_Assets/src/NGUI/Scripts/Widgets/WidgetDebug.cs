/*
 * Runs an in-game debug menu on an NGUI popup list. A subclass supplies the root menu through
 * create_main_menu, and each FunctionMenu maps item labels to actions and refills itself through
 * its Populate callback. open_sub_menu pushes a menu on a stack and shows its labels twenty at a
 * time, with up and down paging buttons. Choosing an item runs its action and, unless the menu
 * repeats clicks, calls Populate again. An info label is rebuilt every frame from registered
 * string providers, and the menu can flip between bottom-left and bottom-right anchors, with the
 * side saved to player prefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public abstract class WidgetDebug : MonoBehaviourSingleton<WidgetDebug> {
	
	private const string BACK_SELECTION = "[Go Back]";
	private const string ANCHOR_SAVE_KEY = "DebugMenuAnchor";
	private const string COLOR_ACTIVE = "[92CD00]";
	private const string COLOR_UNAVAILABLE = "[515151]";

	/// <summary>
	/// Page size: at most this many dictionary keys go into the popup at once, plus a possible "[Go
	/// Back]" entry.
	/// </summary>
	private const int NUM_ITEMS = 20;
	[SerializeField] private GCPopupList m_popup_list;
	[SerializeField] private UIPanel m_panel;
	[SerializeField] private UISprite m_button_down;
	[SerializeField] private UISprite m_button_up;
	[SerializeField] private UIAnchor m_anchor_primary;
	[SerializeField] private UIAnchor m_anchor_secondary;
	[SerializeField] private UILabel m_label_info;
	[SerializeField] private float m_repeater_click_rate;
	[SerializeField] private float m_repeater_delay;

	private FunctionMenu m_current_menu;
	private FPSCounter m_fps_counter;
	/// <summary>
	/// The top of the stack is the menu being browsed; go_back_a_menu pops it to return to the
	/// parent.
	/// </summary>
	private Stack<FunctionMenu> m_menu_stack = new Stack<FunctionMenu>();
	private List<Func<string>> m_info_functions = new List<Func<string>>();
	[SerializeField] private UISprite m_background_info;
	private float m_last_refresh_time;

	/// <summary>
	/// Index into the current menu's key list of the first label on the visible page.
	/// </summary>
	private int m_function_index;

	public virtual void init () {
		NGUITools.SetActive (this, false);
	}

	public void toggle_visibility () {
		if (m_panel.gameObject.activeSelf) {
			NGUITools.SetActive (m_panel, false);
		} else {
			refresh_buttons ();
			NGUITools.SetActive (m_panel, true);
			if (m_popup_list.isOpen) {
				refresh_menu ();
			}
		}
	}

	public void on_debug_click () {
		if (m_popup_list.isOpen) {
			close_menu ();
			refresh_buttons ();
		} else if (m_current_menu == null) {
			create_main_menu ();
		} else {
			refresh_menu ();
		}
	}
	
	public void on_up_click () {
		if (!m_button_up.gameObject.activeSelf) {
			return;
		}
		// Steps back one page without going below zero, e.g. index 40 becomes 20 and index 5
		// becomes 0.
		m_function_index = Math.Max(0, m_function_index - NUM_ITEMS);
		refresh_menu ();
	}
	
	public void on_down_click () {
		if (!m_button_down.gameObject.activeSelf) {
			return;
		}
		// Clamps so the last page stays full. With 45 keys at index 20, this gives Min(25, 40) =
		// 25, so the page shows keys 25 to 44 and overlaps the one before.
		m_function_index = Math.Min(Mathf.Max(0, m_current_menu.FunctionDictionary.Keys.Count - NUM_ITEMS), m_function_index + NUM_ITEMS);
		refresh_menu ();
	}
	
	public void on_menu_item_selected () {
		if (m_current_menu == null) {
			return;
		}
		Action to_do;
		// The popup value is the chosen label, so "[Go Back]" reaches go_back_a_menu through the
		// dictionary; unknown labels and null actions do nothing.
		if (m_current_menu.FunctionDictionary.TryGetValue (m_popup_list.value, out to_do) && to_do != null) {
			Sound.Instance.play_sfx (Sound.SoundFX.ReelSpin);
			to_do ();
			if (!m_current_menu.CanClickRepeat) {
				refresh_menu();
			}
		}
		// The selection is cleared whether or not an action ran.
		m_popup_list.value = null;
	}
	
	protected void close_menu () {
		m_popup_list.Close ();
	}

	private void toggle_fps_info () {
		if (m_fps_counter == null) {
			// Works as a toggle. The first call adds the counter and its three providers, and the
			// next call removes them and destroys the counter.
			m_fps_counter = gameObject.AddComponent<FPSCounter> ();
			add_info_tracking (get_fps_info);
			add_info_tracking (get_average_fps_info);
			add_info_tracking (get_lowest_fps_info);
		} else {
			remove_info_tracking (get_fps_info);
			remove_info_tracking (get_average_fps_info);
			remove_info_tracking (get_lowest_fps_info);
			Destroy (m_fps_counter);
			m_fps_counter = null;
		}
	}

	private string get_fps_info () {
		return "Fps: " + m_fps_counter.FPS.ToString("f2");
	}
	private string get_average_fps_info () {
		return "Avg: " + m_fps_counter.AverageFPS.ToString("f2");
	}
	private string get_lowest_fps_info () {
		// LowestFPS still equal to float.MaxValue is shown as waiting rather than as a number.
		if (m_fps_counter.LowestFPS == float.MaxValue) {
			return "Low: Waiting";
		} else {
			return "Low: " + m_fps_counter.LowestFPS.ToString("f2");
		}
	}

	private void change_anchor () {
		// The secondary anchor takes the old primary side, so the two anchors finish on opposite
		// corners.
		m_anchor_secondary.side = m_anchor_primary.side;
		if (m_anchor_primary.side == UIAnchor.Side.BottomLeft) {
			m_anchor_primary.side = UIAnchor.Side.BottomRight;
		}
		else {
			m_anchor_primary.side = UIAnchor.Side.BottomLeft;
		}
		close_menu ();
		// Reposition the popup list
		m_popup_list.transform.localPosition = new Vector3 (-m_popup_list.transform.localPosition.x, m_popup_list.transform.localPosition.y, 0);
		reposition_info ();

		// Only the new primary side is stored.
		PlayerPrefHelper.set_enum (ANCHOR_SAVE_KEY, m_anchor_primary.side);
	}

	private void reposition_info () {
		// Reposition the info label
		m_label_info.transform.localPosition = new Vector3 (
			(m_anchor_secondary.side == UIAnchor.Side.BottomRight) ? -m_background_info.width - m_background_info.transform.localPosition.x : 0, 
			0, 
			0
		);
	}

	private void close_popup_list () {
		// Hides the paging buttons and closes the list after a 0.1 second delay instead of at
		// once.
		GameHelper.wait_to_call (this, () => {
			NGUITools.SetActive (m_button_up, false);
			NGUITools.SetActive (m_button_down, false);
			close_menu ();
		}, 0.1f, false);
	}

	// Adding "[Go Back]" list item to current_menu if it's not there already
	private void set_current_menu (FunctionMenu menu) {
		m_current_menu = menu;
		// The root menu, built by create_main_menu, never gets a back entry; ContainsKey keeps
		// repeated refreshes from adding it twice.
		if (!m_current_menu.FunctionDictionary.ContainsKey (BACK_SELECTION) && menu.Populate != create_main_menu) {
			m_current_menu.insert (BACK_SELECTION, go_back_a_menu);
		}

		// Only display NUM_ITEMS items in list
		m_popup_list.items = new List<string> ();
		List<string> keys = new List<string>(m_current_menu.FunctionDictionary.Keys);
		// Copies one page starting at m_function_index, e.g. index 20 with 45 keys copies keys 20
		// to 39.
		for (int i = m_function_index; i < keys.Count && m_popup_list.items.Count < NUM_ITEMS; i++) {
			m_popup_list.items.Add (keys[i]);
		}


		// Adding "[Go Back]" list item to popup list if it's not there already
		if (m_popup_list.items.last() != BACK_SELECTION && menu.Populate != create_main_menu) {
			m_popup_list.items.Add (BACK_SELECTION);
		}
	}

	private void refresh_buttons () {
		if (!m_popup_list.isOpen) {
			NGUITools.SetActive (m_button_up, false);
			NGUITools.SetActive (m_button_down, false);
			return;
		}

		NGUITools.SetActive (m_button_up, m_function_index > 0);
		// Down shows only when keys remain after this page, e.g. 45 > 20 + 20.
		NGUITools.SetActive (m_button_down, m_current_menu.FunctionDictionary.Keys.Count > m_function_index + NUM_ITEMS);

		// With a bottom-left anchor the buttons move right by the popup's background width; either
		// way they shift 4 left and 5 up.
		Vector3 modification = new Vector3 (((m_anchor_primary.side == UIAnchor.Side.BottomLeft) ? m_popup_list.get_background_width () : 0) - 4, 5, 0);
		m_button_up.transform.position = m_popup_list.get_label_position (0);
		// The down button goes beside the second-to-last label, above the final entry.
		m_button_down.transform.position = m_popup_list.get_label_position (m_popup_list.items.Count - 2);
		m_button_up.transform.localPosition += modification;
		m_button_down.transform.localPosition += modification;
		m_button_up.pivot = m_button_down.pivot = (m_anchor_primary.side == UIAnchor.Side.BottomLeft) ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.TopRight;
		m_button_up.ResizeCollider ();
		m_button_down.ResizeCollider ();
	}

	protected void open_sub_menu (FunctionMenu menu, bool add_to_stack = true) {
		close_menu ();
		// Reopening the menu already on top, as a Populate refresh does, keeps the stack depth and
		// the current page index.
		if (m_menu_stack.Count > 0 && m_menu_stack.Peek().Name == menu.Name) {
			add_to_stack = false;
		}

		if (add_to_stack) {
			m_function_index = 0;
			m_menu_stack.Push (menu);
		}

		set_current_menu (menu);

		// Opens the popup so it shows the items just set.
		m_popup_list.OnClick ();

		refresh_buttons ();

		// Each dropdown row gets a repeater that keeps sending OnPress while held, at the
		// configured rate after the configured delay.
		if (menu.CanClickRepeat && m_popup_list.DropDownList != null) {
			foreach (Transform t in m_popup_list.DropDownList.transform) {
				OnClickRepeater repeater = t.gameObject.AddComponent <OnClickRepeater>();
				repeater.Message = "OnPress";
				repeater.ClickRate = m_repeater_click_rate;
				repeater.Delay = m_repeater_delay;
			}
		}
	}

	protected void refresh_menu () {
		if (m_current_menu == null) {
			return;
		}
		m_current_menu.Populate ();
		m_last_refresh_time = Time.time;
	}

	protected void go_back_a_menu () {
		m_function_index = 0;
		// Pops only while a parent remains; at the root, going back just closes the list.
		if (m_menu_stack.Count > 1) {
			m_menu_stack.Pop ();
			open_sub_menu (m_menu_stack.Peek (), false);
		} else {
			close_menu ();
		}
	}

	protected void add_info_tracking (Func<string> info_func) {
		// The first provider turns the label on; a function already in the list is not added
		// again.
		if (m_info_functions.Count == 0) {
			NGUITools.SetActive (m_label_info, true);
		} else if (m_info_functions.Contains(info_func)) {
			return;
		}
		m_info_functions.Add (info_func);
	}
	
	protected void remove_info_tracking (Func<string> info_func) {
		m_info_functions.Remove (info_func);
		// The label is hidden once the last provider is removed.
		if (m_info_functions.Count == 0) {
			NGUITools.SetActive (m_label_info, false);
		}
	}

	protected void clear_info () {
		m_info_functions.Clear();
		NGUITools.SetActive (m_label_info, false);
	}

	protected void set_menu_size (float size) {
		Vector3 scale = new Vector3 (size, size, 1);
		m_anchor_primary.transform.localScale = scale;
		m_anchor_secondary.transform.localScale = scale;
	}

	private void on_screen_resize_listener () {
		toggle_game_object ();
	}
	
	private void toggle_game_object () {
		// Turning the object off and on again re-runs its enable handling after a resize, and an
		// open list is then repopulated.
		if (gameObject.activeSelf) {
			gameObject.SetActive (false);
			gameObject.SetActive (true);
			
			if (m_popup_list.isOpen) {
				refresh_menu ();
			}
		}
	}

	#region MonoBehaviour methods
	protected virtual void Update () {
		if (m_label_info.gameObject.activeSelf) {
			if (m_info_functions.Count > 0) {
				// Provider results are joined with newlines in registration order.
				string info = m_info_functions[0]();
				for (int i = 1; i < m_info_functions.Count; i ++) {
					info += "\n" + m_info_functions[i]();
				}
				m_label_info.text = info;
				
				reposition_info ();
			}
		}
		
		if (!m_popup_list.isOpen) {
			return;
		}
		
		// Scrolling pages the list. Auto refresh is checked only on frames without scrolling, e.g.
		// with a 1 second interval it calls Populate once a second has passed since the last
		// refresh.
		float mouse_scroll_direction = Input.GetAxis ("Mouse ScrollWheel");
		if (mouse_scroll_direction > 0) {
			on_up_click ();
		} else if (mouse_scroll_direction < 0) {
			on_down_click ();
		} else if (m_current_menu.AutoRefreshInterval > 0 && Time.time - m_last_refresh_time >= m_current_menu.AutoRefreshInterval) {
			refresh_menu ();
		}
	}
	
	void Awake () {
		MonoBehaviourSingleton<WidgetDebug>.Instance = this;
	}
	#endregion

	protected abstract void create_main_menu ();

	protected class FunctionMenu {

		// Constructor
		public FunctionMenu (Action populate, float auto_refresh_interval = 0.0f, bool can_click_repeat = false) {
			Populate = populate;
			FunctionDictionary = new Dictionary<string, Action> ();
			AutoRefreshInterval = auto_refresh_interval;
			CanClickRepeat = can_click_repeat;
			// Identity comes from the populate method's name, so menus built from the same method
			// count as the same menu in open_sub_menu.
			Name = populate.Method.Name;
		}

		// Members
		public Dictionary<string, Action> FunctionDictionary {get; private set;}
		public Action Populate {get; private set;}
		public float AutoRefreshInterval {get; private set;}
		public string Name {get; private set;}
		public bool CanClickRepeat {get; private set;}

		// Methods
		public void insert (string item_name) {
			// Adds a row that does nothing when chosen.
			insert (item_name, no_op);	
		}
		public void insert (string item_name, Action action_to_execute) {
			// Null actions and duplicate labels are silently dropped, so the first insert of a
			// label wins.
			if (action_to_execute == null) {
				return;
			}
			if (FunctionDictionary.ContainsKey(item_name)) {
				return;
			}
			FunctionDictionary.Add (item_name, action_to_execute);
		}
		void no_op () {}
	}
}
