using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;

using UObject = UnityEngine.Object;

/// <summary>
/// Static helpers shared across the game. Static fields are initialized in the order they are
/// declared, and the static constructor runs only after all of them.
/// </summary>
public static class Utility
{
    public const float SECONDS_PER_MINUTE = 60.0f;
    public const float MINUTES_PER_HOUR = 60.0f;
    public const float HOURS_PER_DAY = 24.0f;
    private const float DEGREES_PER_CIRCLE = 360.0f;

    #region Colors

    public static readonly UnityEngine.Color COLOR_CLEAR_BLACK = UnityEngine.Color.clear;
    public static readonly UnityEngine.Color COLOR_CLEAR_WHITE = new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.0f);
    public static readonly UnityEngine.Color COLOR_WHITE = UnityEngine.Color.white;
    public static readonly UnityEngine.Color COLOR_BLACK = UnityEngine.Color.black;
    public static readonly UnityEngine.Color COLOR_GRAY = UnityEngine.Color.gray;
    public static readonly UnityEngine.Color COLOR_RED = UnityEngine.Color.red;
    public static readonly UnityEngine.Color COLOR_GREEN = UnityEngine.Color.green;
    public static readonly UnityEngine.Color COLOR_BLUE = UnityEngine.Color.blue;
    public static readonly UnityEngine.Color COLOR_CYAN = UnityEngine.Color.cyan;
    public static readonly UnityEngine.Color COLOR_MAGENTA = UnityEngine.Color.magenta;
    public static readonly UnityEngine.Color COLOR_YELLOW = UnityEngine.Color.yellow;

    #endregion Colors

    #region Rich Text Colorization

    public static readonly RichTextFormat RICH_TEXT_FORMAT = new RichTextFormat();
    /// <summary>
    /// These depend on the COLOR_* fields above already holding their values. If those fields were
    /// moved below this point, the strings would be built from default transparent black.
    /// </summary>
    public static readonly String COLOR_WHITE_HEX = color_to_hex_string(COLOR_WHITE);
    public static readonly String COLOR_BLACK_HEX = color_to_hex_string(COLOR_BLACK);
    public static readonly String COLOR_GRAY_HEX = color_to_hex_string(COLOR_GRAY);
    public static readonly String COLOR_RED_HEX = color_to_hex_string(COLOR_RED);
    public static readonly String COLOR_GREEN_HEX = color_to_hex_string(COLOR_GREEN);
    public static readonly String COLOR_BLUE_HEX = color_to_hex_string(COLOR_BLUE);
    public static readonly String COLOR_CYAN_HEX = color_to_hex_string(COLOR_CYAN);
    public static readonly String COLOR_MAGENTA_HEX = color_to_hex_string(COLOR_MAGENTA);
    public static readonly String COLOR_YELLOW_HEX = color_to_hex_string(COLOR_YELLOW);

    #endregion Rich Text Colorization

    /// <summary>
    /// GEN_2_DEVICES is declared further down, but its initializer has already run by the time this
    /// body executes.
    /// </summary>
    static Utility()
    {
        // Add new devices to the list as needed.
        GEN_2_DEVICES.Add("Samsung SHW-M100S");
        GEN_2_DEVICES.Add("PANTECH IM-A690L");
        GEN_2_DEVICES.Add("LGE LG-SU370");
        GEN_2_DEVICES.Add("samsung SPH-M930BST");
    }

    #region Vibration

    private static bool m_vibration_enabled = true;

    public static bool VibrationEnabled
    {
        get { return Utility.m_vibration_enabled; }
        set { Utility.m_vibration_enabled = value; }
    }

    #endregion Vibration

    public static int NumPerformanceLevels
    {
        get
        {
            // SPECIAL CASE: There are currently 5 performance levels on android, but only 4 on iOS
            return Platforms.platform == Platform.ANDROID ? 5 : 4;
        }
    }

    /// <summary>
    /// Increments an integer value stored in player preferences by a certain amount.
    /// If the pref with the specified key does not exist, the pref will be created.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="amount"></param>
    /// <returns>The updated value of the integer pref.</returns>
    public static int increment_pref(string key, int amount)
    {
        // A missing key reads as 0, so the first call with amount 3 stores and returns 3. The int
        // addition is unchecked, so totals past int.MaxValue wrap to negative values.
        int new_pref_value = UnityEngine.PlayerPrefs.GetInt(key, 0) + amount;
        UnityEngine.PlayerPrefs.SetInt(key, new_pref_value);
        return new_pref_value;
    }

    #region Performance Level

    private static readonly List<string> GEN_2_DEVICES = new List<string>();

    public static int get_performance_level()
    {
        // iOS
        if (Platforms.platform == Platform.IOS)
        {
            // List.Contains uses exact, case-sensitive string equality. Each entry added in the
            // static constructor must match SystemInfo.deviceModel character for character.
            if (GEN_2_DEVICES.Contains(UnityEngine.SystemInfo.deviceModel))
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        return 3;
    }

    #endregion Performance Level

    #region Randomizers

    public static List<int> get_random_unique_numbers_from_range(int return_count, int starting_range, int ending_range)
    {
        // The range is inclusive at both ends, so range_count is one less than the number of
        // values. For example, 3..7 gives range_count 4 and five values: 3, 4, 5, 6, 7.
        int range_count = ending_range - starting_range;

        // This happens when ending_range is less than starting_range.
        if (range_count < 0) { return new List<int>(); } // don't have enough valid entries

        List<int> pool_of_values = new List<int>(range_count);

        for (int i = starting_range; i <= ending_range; ++i)
        {
            pool_of_values.Add(i);
        }

        // no shrinking, we don't have enough entries so we'll just return everything we have.
        if (range_count < return_count) { return pool_of_values; }

        return get_random_unique_numbers_from_list(return_count, pool_of_values);
    }

    /// <summary>
    /// Picks values at random without reusing a position. Duplicate values in the input can still
    /// appear more than once in the output.
    /// </summary>
    public static List<int> get_random_unique_numbers_from_list(int return_count, List<int> list_of_values)
    {
        if (list_of_values == null || list_of_values.Count == 0) { return new List<int>(); }
        // Requests larger than the list are clamped to its size. A negative return_count reaches
        // the List capacity argument below, which throws.
        if (return_count >= list_of_values.Count) { return_count = list_of_values.Count; }
        // The list is copied so that removing picked entries never changes the caller's list.
        list_of_values = new List<int>(list_of_values);

        List<int> output = new List<int>(return_count);

        for (int i = 0; i < return_count; ++i)
        {
            // The int overload of Range excludes its max, so index always falls in [0, Count).
            int index = UnityEngine.Random.Range(0, list_of_values.Count);
            output.Add(list_of_values[index]);
            list_of_values.RemoveAt(index);
        }

        return output;
    }

    #endregion Randomizers

    #region Vibration

    public static void vibrate()
    {
        if (VibrationEnabled == false) { return; }

        UnityEngine.Handheld.Vibrate();
    }
    #endregion Vibration

    #region Angles

    public static float random_euler_angle()
    {
        // The float overload of Range includes both ends, so 360 itself can be returned.
        return UnityEngine.Random.Range(0.0f, DEGREES_PER_CIRCLE);
    }
    #endregion Angles

    #region Swap

    public static void swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    #endregion Swap

    /// <summary>
    /// Returns a string that represents the {@link #color} in the format:
    /// #RRGGBBAA, where the pound sign, '#', is mandatory, and each color channel is defined as a two digit,
    /// uppercase, hex string.
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static String color_to_hex_string(UnityEngine.Color color) {
        // The Color32 cast scales each 0..1 channel to a byte. For example, white becomes
        // "#FFFFFFFF" and red becomes "#FF0000FF".
        UnityEngine.Color32 hex_color = (UnityEngine.Color32)color;
        return String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", hex_color.r, hex_color.g, hex_color.b, hex_color.a);
    }

    // very misleading variable name, considering its shorthand for parenting objects.
    public static UnityEngine.GameObject instantiate_child_to_parent(UnityEngine.GameObject child, UnityEngine.GameObject parent, bool preserve_local_position = false, bool preserve_local_rotation = false, bool preserve_local_scale = false) {
        // child is only the template. The copy is what gets parented and returned.
        UnityEngine.GameObject added_object = UnityEngine.Object.Instantiate(child) as UnityEngine.GameObject;
        add_child_to_parent(added_object, parent, preserve_local_position, preserve_local_rotation, preserve_local_scale);
        return added_object;
    }

	public static void add_child_to_parent(UnityEngine.GameObject child, UnityEngine.GameObject parent, bool preserve_local_position = false, bool preserve_local_rotation = false, bool preserve_local_scale = false) {
		if(child == null) { return; }
		if(parent == null) { return; }
		UnityEngine.Transform child_transform = child.transform;
		// Local values are captured before reparenting, because assigning transform.parent keeps
		// the world pose and rewrites the local values. Anything not preserved is reset to zero
		// position, identity rotation and unit scale.
		UnityEngine.Vector3 local_position 	= preserve_local_position	? child_transform.localPosition	: MathHelper.VECTOR3_ZERO;
		UnityEngine.Quaternion local_rotation 	= preserve_local_rotation	? child_transform.localRotation 	: MathHelper.QUATERNION_IDENTITY;
		UnityEngine.Vector3 local_scale 		= preserve_local_scale	? child_transform.localScale 		: MathHelper.VECTOR3_ONE;
		child_transform.parent = parent.transform;
		child_transform.localPosition = local_position;
		child_transform.localRotation = local_rotation;
		child_transform.localScale	= local_scale;
	}

    /// <summary>
    /// The object itself counts as 1, so a root returns 1 and null returns 0.
    /// </summary>
    public static int get_node_depth(UnityEngine.GameObject gameobject) {
        if(gameobject == null) { return 0; }
        int depth_count = 1;
        UnityEngine.Transform transform = gameobject.transform.parent;
        while(transform != null) {
            transform = transform.parent;
            ++depth_count;
        }
        return depth_count;
    }
	
	/// <summary>
	/// With 1 this returns the parent, and with 2 the grandparent. Since last starts at the parent,
	/// 0 also yields the parent. Going past the root yields either null or the root, depending on
	/// return_null_if_past_root.
	/// </summary>
	public static UnityEngine.GameObject go_num_levels_upwards_in_hierarchy(UnityEngine.GameObject child, int levels_upwards, bool return_null_if_past_root) {
		if(child == null) { return null; }
		UnityEngine.Transform parent = child.transform.parent;
        UnityEngine.Transform last = parent;
		for(int i = 0; i < levels_upwards; ++i) {
			if(parent == null) { return return_null_if_past_root ? null : child.transform.root.gameObject; }
            last = parent;
			parent = parent.parent;
		}
		return last.gameObject;
	}

	/// <summary>
	/// Names run from the object itself up to the root, leaf first.
	/// </summary>
	public static List<string> get_hierarchy_path_list(UnityEngine.GameObject gameobject) {
        List<string> names = new List<string>();
        if(gameobject == null) { return names; }
        for(UnityEngine.Transform t = gameobject.transform; t != null; t = t.parent) { names.Add(t.gameObject.name); }
        return names;
    }

    /// <summary>
    /// The list is walked backwards so the path reads from the root down. For example, root "A"
    /// with child "B" gives "A&gt;B". A null object gives an empty string.
    /// </summary>
    public static String get_hierarchy_path(UnityEngine.GameObject gameobject, String separator = ">", bool colorize_separator = true) {
        StringBuilder sb = new StringBuilder();
        List<string> hierarchy_list = get_hierarchy_path_list(gameobject);
        // The separator is replaced by its formatted form here. Trimming below uses this longer
        // string, so the whole trailing separator is removed.
        if(colorize_separator) { separator = String.Format(RICH_TEXT_FORMAT, "{0:C=#f92671}", separator); }
        for(int i = hierarchy_list.Count-1; i >= 0; --i) {
            sb.Append(hierarchy_list[i]);
            sb.Append(separator);
        }
        if(sb.Length > 0) { sb.Length -= separator.Length; }
        return sb.ToString();
    }

    /// <summary>
    /// num_stack_rewinds is the number of stack nesting levels we should go up.
    /// get_function_name gives the function that called it. Adding any valid positive number gives names for functions
    /// further up the stack. Never give a negative number though, that will cause the stack trace to not return the name.
    /// </summary>
    /// <param name="num_stack_rewinds"></param>
    /// <returns></returns>
    public static String get_function_name(int num_stack_rewinds = 0) {
        // Frame 0 would be this method, so the 1 makes num_stack_rewinds 0 mean the direct caller.
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1 + num_stack_rewinds);
        return stack_frame.GetMethod().Name;
    }

    public static String get_qualified_function_name(int num_stack_rewinds = 0) {
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1 + num_stack_rewinds);
        var current_method = stack_frame.GetMethod();
        var type_name = current_method.DeclaringType.Name;
        var method_name = current_method.Name;
        return type_name + "::" + method_name;
    }

    private static int get_file_line_number() {
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1);
        return stack_frame.GetFileLineNumber();
    }

    #region Validity Checking

    /// <summary>
    /// Checks if an array and all objects within it exist. If context is non-null and output_debug_logs is true, 
    /// the outputted lines will prioritize highlighting that object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="output_debug_logs"></param>
    /// <returns>Returns true if and only if array exists and all entries in array exist.</returns>
    public static bool validity_check_array<T>(T[] array, UnityEngine.Object context = null, bool output_debug_logs = true) where T : class
    {
        if (array == null) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array is null!", context); }
            return false;
        }

        // An empty array fails the same way a null array does.
        if (array.Length == 0) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array.Length == 0!", context); }
            return false;
        }

        for (int i = 0; i < array.Length; ++i) {
            if (array[i] == null) {
                if (output_debug_logs) { UnityEngine.Debug.LogWarning("array[" + i + "] is null", context); }
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if an array and all objects within it.exist and if each object is greater than min_value. If context is non-null and output_debug_logs is true, 
    /// the outputted lines will prioritize highlighting that object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="min_value"></param>
    /// <param name="output_debug_logs"></param>
    /// <returns>Returns true if and only if array exists and all entries in the array exist and are greater than min_value.</returns>
    public static bool validity_check_array<T>(T[] array, T min_value, UnityEngine.Object context = null, bool output_debug_logs = true) where T : struct, IComparable
    {
        if (array == null) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array is null!", context); }
            return false;
        }

        if (array.Length == 0) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array.Length == 0!", context); }
            return false;
        }

        for (int i = 0; i < array.Length; ++i) {
            // The inner check also logs when logging is on, so a failing entry produces two
            // warnings. Only the first failing entry is reported.
            if (validity_check(array[i], min_value, context, output_debug_logs) == false) {
                if (output_debug_logs) { UnityEngine.Debug.LogWarning("array[" + i + "] < " + min_value, context); }
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if for exceeding a minimum value. If context is non-null and output_debug_logs is true, 
    /// the outputted lines will prioritize highlighting that object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="min_value"></param>
    /// <param name="output_debug_logs"></param>
    /// <returns>Returns true if and only if the value is greater than min_value.</returns>
    public static bool validity_check<T>(T value, T min_value, UnityEngine.Object context = null, bool output_debug_logs = true) where T : struct, IComparable
    {
        // A value equal to min_value passes. Only values strictly below it fail.
        if (value.CompareTo(min_value) < 0) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("Value is below min_value!", context); }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks if an array and all enums within it.exist and if each enum is greater than min_value. If context is non-null and output_debug_logs is true, 
    /// the outputted lines will prioritize highlighting that object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="invalid_value"></param>
    /// <param name="output_debug_logs"></param>
    /// <returns>Returns true if and only if array exists and all entries in the array exist and are != invalid_value.</returns>
    public static bool validity_check_enum_array<T>(T[] array, T invalid_value, UnityEngine.Object context = null, bool output_debug_logs = true) 
        where T : IConvertible, IComparable, IFormattable
    {
        // The where clause also admits types such as int, so enum-ness can only be enforced at run
        // time.
        if (!typeof(T).IsEnum) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("T is not an enum! T is type of " + typeof(T), context); }
            return false;
        }

        if (array == null) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array is null!", context); }
            return false;
        }

        if (array.Length == 0) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("array.Length == 0!", context); }
            return false;
        }

        for (int i = 0; i < array.Length; ++i) {
            if (validity_check_enum(array[i], invalid_value, context, output_debug_logs) == false) {
                if (output_debug_logs) { UnityEngine.Debug.LogWarning("array[" + i + "] is invalid", context); }
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if for exceeding a invalid value. If context is non-null and output_debug_logs is true, 
    /// the outputted lines will prioritize highlighting that object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="invalid_value"></param>
    /// <param name="output_debug_logs"></param>
    /// <returns>Returns true if and only if the value != invalid_value.</returns>
    public static bool validity_check_enum<T>(T value, T invalid_value, UnityEngine.Object context = null, bool output_debug_logs = true) 
        where T : IConvertible, IComparable, IFormattable
    {
        if (!typeof(T).IsEnum) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("T is not an enum! T is type of " + typeof(T), context); }
            return false;
        }

        // Equals compares by value, so two boxed enums with the same member match.
        if (value.Equals(invalid_value)) {
            if (output_debug_logs) { UnityEngine.Debug.LogWarning("value is invalid! value is " + value, context); }
            return false;
        }

        return true;
    }

    #endregion Validity Checking

    /// <summary>
    /// Checks whether an object field is serialized.
    /// </summary>
    /// <param name="field_info"></param>
    /// <returns></returns>
    public static bool is_serialized(FieldInfo field_info)
    {
        // Has the attribute SerializeField or is it Public.
        var customAttributes = field_info.GetCustomAttributes(true);

        // Attribute types are matched exactly, so subclasses of either attribute are not
        // recognized. Any other Unity serialization rule is not checked here.
        bool hasSerializedAttribute = false;
        bool hasNonSerializedAttribute = false;
        foreach (var anAttribute in customAttributes)
        {
            var attributeType = anAttribute.GetType();
            if (attributeType.Equals(typeof(UnityEngine.SerializeField)))
            {
                hasSerializedAttribute = true;
            }
            if (attributeType.Equals(typeof(NonSerializedAttribute)))
            {
                hasNonSerializedAttribute = true;
            }
        }

        return hasSerializedAttribute || (field_info.IsPublic && !hasNonSerializedAttribute);
    }

    /// <summary>
    /// Output an error for each serialized field of an object if it is null.
    /// </summary>
    /// <param name="object_to_check"></param>
    public static void serialized_field_null_check(UnityEngine.Object object_to_check)
    {
        // GetFields on the runtime type includes inherited public fields, but not private fields
        // declared on base classes. A null object_to_check throws here.
        FieldInfo[] serializedFields = object_to_check.GetType().GetFields(
            BindingFlags.NonPublic |
            BindingFlags.Instance |
            BindingFlags.Public);

        foreach (var aField in serializedFields)
        {
            if ( is_serialized(aField) )
            {
                // Because value is typed object, == is a plain reference test and
                // UnityEngine.Object's overloaded equality is not applied. That is why a second
                // test is needed.
                object value = aField.GetValue(object_to_check); // We want to check null AND the toString null.
                if ( value == null || value.ToString() ==  "null")
                {
                    UnityEngine.Debug.LogError(string.Format("{0}: {1} is null!", object_to_check.ToString(), aField.Name), object_to_check);
                }
            }
        }
    }

    //=================================================================================================================
    // Detailed Logging Functions

    [System.Diagnostics.Conditional("DEBUG")]
    public static void log_detailed(params System.Object[] param_list) {
        // With Conditional("DEBUG"), calls to these methods are removed entirely when DEBUG is
        // undefined, including the evaluation of their arguments.
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1, true);
        
        // We really don't do anything anymore with this. It used to compose a debug string and output it when
        // we were using an in-house logger. Now that we are using Unity's logger, we can't close pretty strings
        // so it is just a waste of time... but I don't want to remove all the references to this function.
    }
    
    [System.Diagnostics.Conditional("DEBUG")]
    public static void log_detailed_warning(params System.Object[] param_list) {
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1, true);

        // We really don't do anything anymore with this. It used to compose a debug string and output it when
        // we were using an in-house logger. Now that we are using Unity's logger, we can't close pretty strings
        // so it is just a waste of time... but I don't want to remove all the references to this function.
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void log_detailed_error(params System.Object[] param_list) {
        System.Diagnostics.StackFrame stack_frame = new System.Diagnostics.StackFrame(1, true);
        
        // We really don't do anything anymore with this. It used to compose a debug string and output it when
        // we were using an in-house logger. Now that we are using Unity's logger, we can't close pretty strings
        // so it is just a waste of time... but I don't want to remove all the references to this function.
    }

    /// <summary>
    /// Produces text such as "Foo(12)::Bar(3, NULL_OBJECT)". An empty param_list lists the method's
    /// declared parameters instead. A null param_list gives "()".
    /// </summary>
    private static StringBuilder log_detailed_internal(System.Diagnostics.StackFrame stack_frame, System.Object[] param_list) {
        StringBuilder string_to_output = new StringBuilder();
        var current_method = stack_frame.GetMethod();
        var type_name = current_method.DeclaringType.Name;
        var method_name = current_method.Name;
        var line_number = stack_frame.GetFileLineNumber();
        string_to_output.Append(type_name + "(" + line_number + ")" + "::" + method_name + "(");
        if (param_list != null) {
            if (param_list.Length > 0) {
                foreach(System.Object param_object in param_list) {
                    if (param_object != null) {
                        string_to_output.Append(param_object.ToString());
                    } else {
                        string_to_output.Append("NULL_OBJECT");
                    }
                    string_to_output.Append(", ");
                }
                // Drops the trailing ", ". This is only reached when at least one entry was
                // appended.
                string_to_output.Length -= ", ".Length; // move back
            } else {
                // Neat trick to show parameter names! Outputs parameter types as well, but rarely the case if parameters are empty.
                System.Reflection.ParameterInfo[] parameter_array = current_method.GetParameters();
                foreach(System.Reflection.ParameterInfo param_object in parameter_array) {
                    string_to_output.Append(param_object.ParameterType + " " + param_object.Name + ", ");
                }
                if(parameter_array.Length > 0) { string_to_output.Length -= ", ".Length; } // move back
            }
        }
        string_to_output.Append(")");
        return string_to_output;
    }

    /// <summary>
    /// Private fields marked SerializeField are still serialized, while access goes through the
    /// properties.
    /// </summary>
    [Serializable]
    public class Pair<T, U>
    {
        [UnityEngine.SerializeField] private T first;
        [UnityEngine.SerializeField] private U second;

        #region Properties

        public T First
        {
            get { return first; }
            set { first = value; }
        }

        public U Second { get { return second; } set { second = value; } }

        #endregion Properties

        public Pair() { }

        public Pair(T t, U u)
        {
            First = t;
            Second = u;
        }

    }

}
