using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A simple, reusable Data Request Menu for use with the Automation class.  Default data requests are as follows:
///     - Data Request Menu: Get the (x,y) location of the data request menu, and whether or not it is activated.
///     - General Status: Get general game status (SceneName, BattleState, UserData, etc.).  Subclasses must define how
///                       this is retrieved.
///     - Resources: Returns a list of the current game resources (currency, heart counts, etc.).  Also needs to be
///                  defined in subclasses.
///     - Buttons: Sends a list of every UI Button and it's corresponding position via the Logger.  Useful for finding
///                a button to send an input request via Automation.RequestInput().
///     - Toggle Variable Overrides Logging: Toggles extremely verbose logging in the ABVariableFileOverrides class.
///                                          All variable get() calls will be logged.
///     - Export [Default|Dashboard|Local] Variables: Exports all of the [Default|Dashboard|Local] variables.
///     - Close Application: Quits the application (does nothing in the editor).
/// </summary>
public abstract class AutomationDataRequestMenu : MonoBehaviour
{
    // Data Request Menu items
    private const string KEY_DATA_REQUEST_MENU_ORIGIN = "DataRequestMenuOrigin";

    // menu commands
    private const string KEY_DATA_REQUEST_MENU = "DataRequestMenu";
    private const string KEY_GENERAL_STATUS = "GeneralStatus";
    private const string KEY_RESOURCES = "Resources";
    private const string KEY_BUTTONS = "Buttons";
    private const string KEY_POLL_CURRENT_COLLISION = "PollCurrentTouchCollisionData";
    private const string KEY_VARIABLE_OVERRIDES_EXTREMELY_VERBOSE_LOGGING = "VariableOverridesExtremelyVerboseLogging";
    private const string KEY_EXPORT_LOCAL_VARIABLES = "ExportLocalVariables";
    private const string KEY_EXPORT_DASHBOARD_VARIABLES = "ExportDashboardVariables";
    private const string KEY_EXPORT_DEFAULT_VARIABLES = "ExportDefaultVariables";
    private const string KEY_CLOSE_APPLICATION = "CloseApplication";

    // Collision Detection
    /// <summary>
    /// While polling, the interval of screen pixels to skip between checks
    /// </summary>
    private const string COLLISION_DETECTION_INTERVAL_CONFIG_KEY = "CollisionDetectionPixelSkip";
    private const string COLLISION_DETECTION_NUM_PARENTS_CONFIG_KEY = "CollisionDetectionNumParents";
    /// <summary>
    /// Physics raycasts in the collision poll stop after 5 world units, so colliders farther from a
    /// camera are not reported.
    /// </summary>
    private const int RAYCAST_MAX_DISTANCE = 5;
   
    // Primary Data Request Menu Struct
    private class MenuItemInfo
    {
        // Name of the Menu
        public string Name;
        
        // Function to retrieve data for the specified Menu.
        public Func<Dictionary<string, object>> RequestFunction;
        
        public MenuItemInfo(string name, Func<Dictionary<string, object>> request_function)
        {
            Name = name;
            RequestFunction = request_function;
        }
    };

    // Private Members
    private Vector2 m_menu_origin = Vector2.zero;               // The screen position of the data request menu.
    private bool m_is_menu_active = false;                      // Returns the activation state of the menu.
    private List<MenuItemInfo> m_menu_items = new List<MenuItemInfo>();   // List of all available Menu Item names.  This is used for lookup and dictionary population.
    /// <summary>
    /// Built once in Start and returned by reference from several commands. Its "Active" entry is
    /// overwritten on every DataRequestMenu request.
    /// </summary>
    private Dictionary<string, object> m_data_request_menu_dict = new Dictionary<string, object>();

    /// <summary>
    /// Pixel step of the collision poll, overridable from ConfigOptions. It must be positive, or
    /// the polling loops never advance.
    /// </summary>
    private int m_collision_detection_interval = 5;
    /// <summary>
    /// Number of ancestor names that form_object_name puts in front of the hit object's name.
    /// </summary>
    private int m_collision_num_parent_levels = 4;
    
    /// <summary>
    /// Called when the "General Status" command is issued.  Implement this to return a dictionary containing your
    /// interpreter of the current game's status.  Standard fields to include are SceneName, BattleState, UserID, and
    /// UserName.
    /// </summary>
    protected abstract Dictionary<string, object> on_general_status_menu();

    /// <summary>
    /// Called when the "Resource" command is issued.  Implement this to return a dictionary containing a list of the
    /// current in-game resources (Game Currency, Heart Count).
    /// </summary>
    protected abstract Dictionary<string, object> on_resources_menu();

    void Start()
    {
        // With automation off, no items are added and no touch listener is registered. The
        // unsubscribe in OnDestroy then removes nothing.
        if(!Singleton<Automation>.Instance.IsEnabled)
        {
            return;
        }

        object value;
        int setting;
        // The origin must be a two-element ArrayList of numbers. Any other shape, or a failed
        // conversion, leaves the origin at (0,0) and is only logged.
        if(Singleton<Automation>.Instance.ConfigOptions.TryGetValue(KEY_DATA_REQUEST_MENU_ORIGIN, out value))
        {
            ArrayList array_value = value as ArrayList;
            if(array_value == null || array_value.Count != 2)
            {
                LoggerUtilities.log_raw(string.Format("AutomationDataRequestMenu: Expected 2-element array for key: {0}", KEY_DATA_REQUEST_MENU_ORIGIN), "AutomationDataRequestMenu");
            }
            else
            {
                try
                {
                    Vector2 menu_origin = new Vector2(Convert.ToSingle(array_value[0]), Convert.ToSingle(array_value[1]));
                    m_menu_origin = menu_origin;
                }
                catch(Exception e)
                {
                    LoggerUtilities.log_raw(string.Format("AutomationDataRequestMenu: Couldn't convert array elements to float for key: {0}, {1}", KEY_DATA_REQUEST_MENU_ORIGIN, e), "AutomationDataRequestMenu");
                    m_menu_origin = Vector2.zero;
                }
            }
        }

        if (Singleton<Automation>.Instance.ConfigOptions.TryGetValue(COLLISION_DETECTION_INTERVAL_CONFIG_KEY, out value))
        {
            // A value that does not parse as an int is ignored, and the default stays in place.
            if (int.TryParse(value.ToString(), out setting))
            {
                m_collision_detection_interval = setting;
            }
        }

        if (Singleton<Automation>.Instance.ConfigOptions.TryGetValue(COLLISION_DETECTION_NUM_PARENTS_CONFIG_KEY, out value))
        {
            if (int.TryParse(value.ToString(), out setting))
            {
                m_collision_num_parent_levels = setting;
            }
        }


        // The order of these Add calls is the on-screen order. An item's index is its y offset
        // from the menu origin, and index 0, the menu itself, is the toggle. Reordering moves
        // every item.
        m_menu_items.Add(new MenuItemInfo(KEY_DATA_REQUEST_MENU, on_data_request_menu));
        m_menu_items.Add(new MenuItemInfo(KEY_GENERAL_STATUS, on_general_status_menu));
        m_menu_items.Add(new MenuItemInfo(KEY_RESOURCES, on_resources_menu));
        m_menu_items.Add(new MenuItemInfo(KEY_BUTTONS, on_buttons_menu));
        m_menu_items.Add(new MenuItemInfo(KEY_VARIABLE_OVERRIDES_EXTREMELY_VERBOSE_LOGGING, on_extremely_verbose_logging_menu));
        m_menu_items.Add(new MenuItemInfo(KEY_EXPORT_LOCAL_VARIABLES, () => { return on_export_variables_menu(ABTestManager.VariableValueType.Local); }));
        m_menu_items.Add(new MenuItemInfo(KEY_EXPORT_DASHBOARD_VARIABLES, () => { return on_export_variables_menu(ABTestManager.VariableValueType.Dashboard); }));
        m_menu_items.Add(new MenuItemInfo(KEY_EXPORT_DEFAULT_VARIABLES, () => { return on_export_variables_menu(ABTestManager.VariableValueType.CodeDefault); }));
        m_menu_items.Add(new MenuItemInfo(KEY_CLOSE_APPLICATION, on_close_application_menu));

        // Build the single use dictionary for responding to requests
        m_data_request_menu_dict[KEY_DATA_REQUEST_MENU] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_DATA_REQUEST_MENU) };
        m_data_request_menu_dict[KEY_GENERAL_STATUS] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_GENERAL_STATUS) };
        m_data_request_menu_dict[KEY_RESOURCES] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_RESOURCES) };
        m_data_request_menu_dict[KEY_BUTTONS] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_BUTTONS) };
        m_data_request_menu_dict[KEY_VARIABLE_OVERRIDES_EXTREMELY_VERBOSE_LOGGING] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_VARIABLE_OVERRIDES_EXTREMELY_VERBOSE_LOGGING) };
        m_data_request_menu_dict[KEY_EXPORT_LOCAL_VARIABLES] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_EXPORT_LOCAL_VARIABLES) };
        m_data_request_menu_dict[KEY_EXPORT_DASHBOARD_VARIABLES] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_EXPORT_DASHBOARD_VARIABLES) };
        m_data_request_menu_dict[KEY_EXPORT_DEFAULT_VARIABLES] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_EXPORT_DEFAULT_VARIABLES) };
        m_data_request_menu_dict[KEY_CLOSE_APPLICATION] = new float[2] { m_menu_origin.x, m_menu_origin.y + get_menu_item_index(KEY_CLOSE_APPLICATION) };

        // Add the standard menu item touch listener
        InputManager.OnTouchResultEvent += on_touch_result_listener;
    }

    void OnDestroy()
    {
        InputManager.OnTouchResultEvent -= on_touch_result_listener;
    }

    /// <summary>
    /// Called when the "DataRequestMenu" command is issued.  Returns the coordinates of the data request menu items, and whether the menu is active.
    /// </summary>
    private Dictionary<string, object> on_data_request_menu()
    {
        // Returns the shared dictionary itself rather than a copy, so it reflects later changes to
        // "Active".
        m_data_request_menu_dict["Active"] = m_is_menu_active;
        return m_data_request_menu_dict;
    }

    /// <summary>
    /// Called when a "Buttons" command is issued.  Returns a list of every touchable object and its corresponding
    /// screen position.
    /// </summary>
    protected virtual Dictionary<string, object> on_buttons_menu()
    {
        return new Dictionary<string, object>()
        {
            {KEY_POLL_CURRENT_COLLISION, poll_current_available_touch_collision()}
        };
    }

    protected virtual Dictionary<string, object> on_extremely_verbose_logging_menu()
    {
        // Each call flips the static flag. Nothing is returned as data.
        ABVariableFileOverrides.ExtremelyVerboseValueLoggingEnabled = !ABVariableFileOverrides.ExtremelyVerboseValueLoggingEnabled;
        return null;
    }

    protected virtual Dictionary<string, object> on_export_variables_menu(ABTestManager.VariableValueType output_this_type)
    {
        ABVariableFileOverrides.Instance.export_variable_state(string.Empty, output_this_type);
        return null;
    }

    /// <summary>
    /// Called when a "CloseApplication" command is received.  If we're running in the editor, don't do anything, else
    /// attempt to close the Application.
    /// </summary>
    private Dictionary<string, object> on_close_application_menu()
    {
        // In the editor nothing quits, but the coordinates dictionary is still returned.
        if(Application.isEditor)
        {
            return m_data_request_menu_dict;
        }

        // Android quits normally. Every other non-editor platform ends through a fatal assert
        // instead.
        if(Platforms.platform == Platform.Android)
        {
            Application.Quit();
        }
        else
        {
            force_ios_exception();
        }

        return m_data_request_menu_dict;
    }

    /// <summary>
    /// "Fatal Exceptions" are NOT supported on Android, so Android simply calls Application.Quit().  On other
    /// platforms, a fatal assert is raised via DeviceUtilities.fatal_assert.
    /// </summary>
    private static void force_ios_exception()
    {
        DeviceUtilities.fatal_assert("AutomationDataRequestMenu: Forcing iOS Fatal Exception to quit application!");
    }

    /// <summary>
    /// Returns the menu item index in the list of menu items ordered by their defined order on the Data Request Menu
    /// page.  The index of each menu item determines its screen location relative to the Data Request Menu item list
    /// position (which is defined by Automation's ConfigOptions).
    /// </summary>
    /// <param name="menu_name">The key name of menu to retrieve the index of.  This is usually defined in one of this class's KEY_* constants.</param>
    /// <returns>The position of the specified menu item in the m_menu_items list, or -1 if it's not found.</returns>
    private int get_menu_item_index(string menu_name)
    {
        // Matches the first item with exactly this name. It returns -1 when the name is absent,
        // which would report that item one unit above the origin.
        return m_menu_items.FindIndex((MenuItemInfo m) => { return m.Name == menu_name; });
    }

    /// <summary>
    /// Called when touched.  First checks to see if the menu has been touched, and activates/deactivates accordingly.
    /// Then, if required, call the submenu functions to handle and respond to requests.
    /// </summary>
    /// <param name="results">The touch results of the current frame.</param>
    private void on_touch_result_listener(List<TouchResult> results)
    {
        foreach (TouchResult result in results)
        {
            // Only touch-down events count, so holding or dragging does not fire commands
            // repeatedly.
            if (result.Phase != TouchPhase.Began) { continue; }

            Vector2 touch_pos = translate_touch_position(result.ScreenTouchPosition);
            // Exact float equality: only touches in the menu's own column are handled.
            if (touch_pos.x != m_menu_origin.x)
            {
                continue;
            }

            // Touches above the origin (a smaller y in top-left coordinates) cannot map to any
            // item.
            if (touch_pos.y < m_menu_origin.y)
            {
                continue;
            }

            handle_menu_input(touch_pos);
        }
    }

    /// <summary>
    /// Translates Unity's touch coordinates to match that of the rest of the Data Request Menu commands.  Unity's touch
    /// position begins with (x,y) at (0,0) for the bottom left corner of the screen.  The rest of the DRM commands use
    /// the top left corner, thus y = (MAX_SCREEN_HEIGHT - unity_y).  In addition, on iOS the translated y is halved.
    /// </summary>
    /// <param name="unity_touch_position">The touch position in Unity's screen coordinates.</param>
    private Vector2 translate_touch_position(Vector2 unity_touch_position)
    {
        // In the editor the raw bottom-left coordinates are returned without the flip, so editor
        // and device y values differ.
        if (Application.isEditor)
        {
            return unity_touch_position;
        }

        // Flips y to a top-left origin. On a 1136-pixel-high screen, Unity y 1000 becomes 136, and
        // on iOS integer division then halves it to 68.
        int translated_y = Screen.height - (int)(unity_touch_position.y);
        
        // iOS has a problem where UICamera works correctly in different orientations where  Unity input doesn't.
        if (Platforms.IsiOS)
        {
            translated_y = translated_y / 2;
        }

        return new Vector2(unity_touch_position.x, translated_y);
    }

    /// <summary>
    /// Determines what action to take based off of menu origin & touch coordinates.
    /// </summary>
    /// <param name="touch_position">The translated touch position.</param>
    private void handle_menu_input(Vector2 touch_position)
    {
        // The truncated y offset from the origin selects the item. With origin y 100 and touch y
        // 103.7, the index is 3.
        int current_menu_index = (int)(touch_position.y - m_menu_origin.y);
        // Index 0 toggles the menu and is always answered, even when the toggle has just switched
        // it off. Other items respond only while the menu is active.
        if (current_menu_index == 0)
        {
            // Toggle menu state
            m_is_menu_active = !m_is_menu_active;
        }

        if (m_is_menu_active || current_menu_index == 0)
        {
            // Touches past the last item are filtered out here.
            if (ListExtensions.is_index_valid(m_menu_items, current_menu_index))
            {
                MenuItemInfo current_menu_info = m_menu_items[current_menu_index];
                Automation.log(current_menu_info.Name, current_menu_info.RequestFunction());                
            }
        }
    }

    /// <summary>
    /// Returns a dictionary containing the ObjectName -> ScreenPosition mapping for the highest collider per-pixel in
    /// the game.
    /// </summary>
    private Dictionary<string, string> poll_current_available_touch_collision()
    {
        // First order cameras by highest to lowest depth, this will tell us the z-order
        // Iterating over the output list visits higher z-ordered elements first.
        Camera[] cameras = Camera.allCameras;
        // Sorted by descending depth, so the first physics hit comes from the top-most camera.
        Array.Sort(cameras, delegate (Camera a, Camera b) { return b.depth.CompareTo(a.depth); });

        // Next, create a dictionary with key being object name, value being a list of vectors.
        // Then, iterate over the screen in steps of m_collision_detection_interval pixels, checking for collisions.
        Dictionary<string, List<Vector2>> collision_dict = new Dictionary<string, List<Vector2>>();
        Vector3 touch_pos = MathHelper.VECTOR3_ZERO;
        // Samples every m_collision_detection_interval pixels in Unity's bottom-left screen space.
        // A 640x1136 screen at step 5 gives 128 x 228 = 29,184 probes.
        for (int y = 0; y < Screen.height; y += m_collision_detection_interval)
        {
            touch_pos.y = y;
            for (int x = 0; x < Screen.width; x += m_collision_detection_interval)
            {
                touch_pos.x = x;

                Transform hit_object_transform = null;
                // The UI raycast takes priority. The per-camera physics raycasts run only when it
                // hits nothing.
                if (UICamera.Raycast(touch_pos))
                {
                    hit_object_transform = UICamera.mRayHitObject.transform;
                }

                if (hit_object_transform == null)
                {
                    foreach (Camera current_camera in cameras)
                    {
                        // Ignore the layers ignored by the input manager
                        RaycastHit hit = new RaycastHit();
                        // The mask keeps the layers this camera renders, minus those the input
                        // manager ignores.
                        if (Physics.Raycast(current_camera.ScreenPointToRay(touch_pos), out hit, RAYCAST_MAX_DISTANCE, (current_camera.cullingMask & ~InputManager.Instance.IgnoredLayerMask)))
                        {
                            hit_object_transform = hit.collider.transform;
                            break;
                        }
                    }
                }

                if (hit_object_transform != null)
                {
                    // Get the touch position relative top Unity (y must be flipped)
                    Vector2 translated_position = translate_touch_position(new Vector2(x, y));

                    List<Vector2> collision_list;
                    // Keyed by the dotted parent path. Same-named objects under different parents
                    // stay separate, while objects with identical paths merge into one entry.
                    if (collision_dict.TryGetValue(form_object_name(hit_object_transform), out collision_list))
                    {
                        collision_list.Add(translated_position);
                    }
                    else
                    {
                        collision_list = new List<Vector2>();
                        collision_list.Add(translated_position);
                        collision_dict[form_object_name(hit_object_transform)] = collision_list;
                    }
                }
            }
        }

        // Return a dictionary containing object -> position_pair
        Dictionary<string, string> return_dict = new Dictionary<string, string>();
        foreach (KeyValuePair<string, List<Vector2>> collision in collision_dict)
        {
            // Every list holds at least one point, so Average never sees an empty sequence. Each
            // object is reported at the rounded mean of its samples, which for a hollow or
            // L-shaped object can lie outside it.
            Vector2 averaged = new Vector2(collision.Value.Average(x => x.x), collision.Value.Average(x => x.y));
            return_dict[collision.Key] = string.Format("[{0}, {1}]", Mathf.Round(averaged.x), Mathf.Round(averaged.y));
        }

        return return_dict;
    }

    /// <summary>
    /// Derives the collidable object's name from the touched buttons X Levels of parents
    /// e.g. setting CollisionDetectionNumParents to 4 would set the collidable to the object name of the selected
    /// Sprite, prefixed by the names of up to 4 of its parents.
    /// </summary>
    /// <param name="target">The transform of the touched object.</param>
    private string form_object_name(Transform target)
    {
        string object_name = target.name;
        // Stops early at the root. With 2 levels, Button under Panel under Root gives
        // "Root.Panel.Button". A value of 0 or less adds no prefixes.
        for (int i = 0; i < m_collision_num_parent_levels && target.parent != null; ++i)
        {
            target = target.parent;
            object_name = target.name + "." + object_name;
        }

        return object_name;
    }
}
