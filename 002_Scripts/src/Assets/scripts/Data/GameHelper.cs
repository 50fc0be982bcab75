/*
 * Static Unity helpers for scene objects. They create singletons tracked in a name-keyed registry
 * and gather child components sorted by name. They destroy objects with Destroy in play mode and
 * DestroyImmediate in the editor, reparent transforms, pick objects by raycast and build hierarchy
 * path strings. Delayed calls and a position lerp run as coroutines on a caller's MonoBehaviour,
 * and the lerp freezes while the shared IsWorldPaused flag is set. The singleton registry and the
 * pause flag are the only mutable static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHelper
{
    #region public static GameHelper Constants
    // Ray cast against the game world ... X Meters.
    private const float RAY_CAST_DISTANCE = 100f;

    // project level paths
    private const string ASSET_DIRECTORY_PROJECT_PATH = "Assets/";
    private const string RESOURCES_DIRECTORY_PROJECT_PATH = ASSET_DIRECTORY_PROJECT_PATH + "Resources/";
    private const string META_FILE_EXTENSION = ".meta";
    private const string META_FILE_LABELS_KEY = "labels:\n";
    private const string META_FILE_LABELS_ELEMENT_INDICATOR = "- ";
    private const char NEW_LINE_CHAR = '\n';
    #endregion

    #region public static GameHelper Yields (Static Readonly)
    // used to replace allocs with new WaitForEndOfFrame() and new WaitForFixedUpdate()
    public static readonly YieldInstruction WAIT_FOR_END_OF_FRAME = new WaitForEndOfFrame();
    public static readonly YieldInstruction WAIT_FOR_FIXED_UPDATE = new WaitForFixedUpdate();
    #endregion

    #region private static GameHelper
    /// <summary>
    /// Keys are GameObject names with "(Clone)" removed. A destroyed entry compares equal to null
    /// under Unity's overloaded ==, and it is pruned on the next instantiate_singleton call.
    /// </summary>
    private static Dictionary<string, MonoBehaviour> s_instantiated_singletons = new Dictionary<string, MonoBehaviour>();
    /// <summary>
    /// Read by lerp_position_coroutine, which stops advancing time while this is true.
    /// </summary>
    private static bool m_world_paused = false;

    public static bool IsWorldPaused
    {
        get { return m_world_paused; }
        set { m_world_paused = value; }
    }
    #endregion

    public static T instantiate_singleton<T>(T script) where T : MonoBehaviour
    {
        // The script's own GameObject is used as the prefab, so the whole object is cloned.
        return instantiate_singleton<T>(script.gameObject);
    }

    public static T instantiate_singleton<T>(GameObject prefab) where T : MonoBehaviour
    {
        // loop through the available singletons and make sure there are no duplicates of this one
        List<string> stale_refs = new List<string>();
        // Stale keys are collected and removed after the loop because removing from a Dictionary
        // while enumerating it throws.
        foreach (KeyValuePair<string, MonoBehaviour> entry in s_instantiated_singletons)
        {
            if (entry.Value == null)
            {
                stale_refs.Add(entry.Key);
            }
            else if (entry.Value.GetType() == typeof(T))
            {
                // The check compares exact runtime types, so an instance of a subclass of T is not
                // treated as a duplicate. On a duplicate, no object is created and stale entries
                // stay until a later call.
                Debug.LogError("Duplicate Instantiation Detected! " + entry.Key);
                return null;
            }
        }
        foreach (string key in stale_refs)
        {
            s_instantiated_singletons.Remove(key);
        }

        // instantiate the new one
        T clone = null;
        GameObject new_obj = null;

        // In cases where the singleton isn't visible/doesn't have a prefab, just create a game object with the script
        if (prefab == null)
        {
            // Without a prefab the object keeps Unity's default name, and that name becomes its
            // registry key.
            new_obj = new GameObject();
            clone = new_obj.AddComponent<T>();
        }
        else
        {
            new_obj = GameObject.Instantiate(prefab);
            // If the prefab has no T component this is null, and a null entry is stored and later
            // pruned as stale.
            clone = new_obj.GetComponent<T>();
        }
        if (new_obj != null)
        {
            // Passing null to Replace removes the suffix, so "Manager(Clone)" becomes "Manager".
            // The indexer then replaces any entry already stored under that name instead of
            // throwing.
            new_obj.name = new_obj.name.Replace("(Clone)", null);
            s_instantiated_singletons[new_obj.name] = clone;
        }
        return clone;
    }

    public static T[] get_sorted_component_list<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
    {
        return get_sorted_component_list<T>(script.gameObject, include_inactive);
    }

    public static T[] get_sorted_component_list<T>(this GameObject obj, bool include_inactive = false) where T : Component
    {
        // GetComponentsInChildren also includes components on obj itself and on every descendant.
        // Array.Sort is not stable, so components with equal names can come back in any order.
        T[] array = obj.GetComponentsInChildren<T>(include_inactive);
        Array.Sort(array, (x, y) => x.name.CompareTo(y.name));
        return array;
    }

    public static T[] get_components_in_direct_children<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
    {
        return get_components_in_direct_children<T>(script.transform, include_inactive);
    }

    public static T[] get_components_in_direct_children<T>(this Transform transform, bool include_inactive = false) where T : Component
    {
        // Enumerating a Transform yields only its immediate children. Only the first T on each
        // child is taken, and activeSelf checks the child's own flag, not its parents'.
        List<T> list = new List<T>(transform.childCount);
        foreach (Transform child in transform)
        {
            // make sure it's not this script!
            if (child == transform)
                continue;

            // skip inactive ones if requested
            if (!child.gameObject.activeSelf && !include_inactive)
                continue;

            T temp = child.GetComponent<T>();
            if (temp != null)
            {
                list.Add(temp);
            }
        }
        return list.ToArray();
    }

    public static T[] get_sorted_components_in_direct_children<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
    {
        return get_sorted_components_in_direct_children<T>(script.transform, include_inactive);
    }

    public static T[] get_sorted_components_in_direct_children<T>(this Transform transform, bool include_inactive = false) where T : Component
    {
        T[] array = get_components_in_direct_children<T>(transform, include_inactive);

        Array.Sort(array, (x, y) => x.name.CompareTo(y.name));
        return array;
    }

    public static T[] get_sorted_components_in_children<T>(this MonoBehaviour script, int depth = 0, bool include_inactive = false) where T : Component
    {
        return get_sorted_components_in_children<T>(script.transform, depth, include_inactive);
    }

    public static T[] get_sorted_components_in_children<T>(this Transform transform, int depth = 0, bool include_inactive = false) where T : Component
    {
        // Depth 0 means direct children.
        if (depth == 0)
            return get_sorted_components_in_direct_children<T>(transform, include_inactive);

        List<T> list = new List<T>(transform.childCount);
        foreach (Transform child in transform)
        {
            // make sure it's not this script!
            if (child == transform)
                continue;

            // skip inactive ones if requested
            if (!child.gameObject.activeSelf && !include_inactive)
                continue;

            // Recursion lowers depth until it reaches 0, so results come only from the level
            // exactly depth+1 below. For example, depth 1 returns components on grandchildren but
            // not on children. Inactive children are skipped at every level unless
            // include_inactive is set.
            list.AddRange(get_sorted_components_in_children<T>(child, depth - 1, include_inactive));
        }
        // Each level's results are already sorted, but the merged list is sorted again so the
        // final order is by name across all branches.
        list.Sort((x, y) => x.name.CompareTo(y.name));

        return list.ToArray();
    }

    // static enable all components in array
    public static void set_enabled<T>(this IList<T> source, bool value) where T : MonoBehaviour
    {
        for (int i = 0; i < source.Count; ++i)
        {
            if (source[i] != null)
            {
                source[i].enabled = value;
            }
        }
    }

    public static List<GameObject> get_game_objects_in_hierarchy(GameObject parent)
    {
        // Builds a pre-order list: parent first, then each child's subtree in sibling order.
        List<GameObject> results = new List<GameObject>() { parent };

        foreach (Transform child in parent.transform)
            results.AddRange(get_game_objects_in_hierarchy(child.gameObject));

        return results;
    }
    // returns true if child is inside parent's hierarchy
    public static bool is_in_hierarchy(Transform parent, Transform child)
    {
        // Walks upward from child, so only strict descendants give true. Passing the same
        // transform as both arguments climbs to the root and returns false.
        while (parent != null && child != null)
        {
            if (child.parent == null)
                return false;

            if (child.parent == parent)
                return true;

            child = child.parent;
        }

        return false;
    }

    // remove all non-visual components from an object
    public static void strip_down_to_visual_only(GameObject obj)
    {
        if (obj == null)
            return;

        // Children are processed before the parent's own components.
        foreach (Transform child in obj.transform)
            strip_down_to_visual_only(child.gameObject);

        // cache this off now because we want to bail out partially through the call
        Component[] all_comps = obj.GetComponents<Component>();

        // strip out all non visual component types
        foreach (Component comp in all_comps)
        {
            // Transforms, renderers, mesh filters, Animator, Animation and ParticleSystem are
            // kept. Everything else, including colliders and scripts, is passed to Destroy.
            if (comp is Transform || comp is MeshRenderer || comp is SpriteRenderer || 
                comp is MeshFilter || comp is Animator || comp is Animation || comp is ParticleSystem)
            {
                // don't destroy!
                continue;
            }
            else
                UnityEngine.Object.Destroy(comp);
        }

        all_comps = obj.GetComponents<Component>();

        // destry the object if there's no other components and no children
        if (all_comps.Length == 1 && obj.transform.childCount == 0)
            UnityEngine.Object.Destroy(obj);
    }

    public static void destroy_children(this Component parent)
    {
        // Children are gathered first and destroyed afterwards. In edit mode DestroyImmediate
        // would otherwise change the child list while it is being enumerated.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            children.Add(child.gameObject);
        }

        children.ForEach((GameObject child) => { destroy(child); });
    }

    public static void destroy_children_with_component<T>(this Component parent) where T : Component
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            T comp = child.GetComponent<T>();
            if (comp != null)
                children.Add(child.gameObject);
        }

        children.ForEach((GameObject child) => { destroy(child); });
    }

    public static void destroy(GameObject game_object)
    {
        if (game_object == null)
            return;

        // Object.Destroy is deferred to the end of the frame and is meant for play mode. Edit-mode
        // code must use DestroyImmediate instead.
        if (Application.isPlaying)
            UnityEngine.Object.Destroy(game_object);
        else
            UnityEngine.Object.DestroyImmediate(game_object);
    }

    public static void destroy_component(Component component)
    {
        if (component == null)
            return;

        if (Application.isPlaying)
            UnityEngine.Object.Destroy(component);
        else
            UnityEngine.Object.DestroyImmediate(component);
    }

    public static void destroy_object(Component component)
    {
        if (component == null)
            return;

        // Removes the whole GameObject that owns the component, not just the component.
        destroy(component.gameObject);
    }
    // use this instead of simply set the parent so that we can avoid using world vectors incorrectly
    public static void add_child_to_parent(Transform child, Transform parent, bool preserve_local = false)
    {
        // Returns early when the child already has this parent, so its locals are not reset.
        if (child != null && child.parent == parent)
            return;

        if (child != null && parent != null)
        {
            Vector3 children_local_pos = Vector3.zero;
            Quaternion children_local_rot = Quaternion.identity;
            Vector3 children_local_scale = Vector3.one;

            // Locals are captured before reparenting because setting parent keeps the world pose
            // and rewrites the local values. With preserve_local, a child at local (1,2,3) under A
            // is at local (1,2,3) under the new parent.
            if (preserve_local)
            {
                children_local_pos = child.localPosition;
                children_local_rot = child.localRotation;
                children_local_scale = child.localScale;
            }

            child.parent = parent;

            if (preserve_local)
            {
                child.localPosition = children_local_pos;
                child.localRotation = children_local_rot;
                child.localScale = children_local_scale;
            }
            else
            {
                // Without preserve_local the child snaps to the parent's origin, with identity
                // rotation and unit scale.
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
                child.localScale = Vector3.one;
            }
        }
    }

    public static GameObject get_object_from_screen_position(Vector2 screen_position, int layer_mask, Camera camera = null)
    {
        RaycastHit hit_info;

        // Falls back to Camera.main; if that is also null, the result is null.
        if (camera == null)
            camera = Camera.main;

        if (camera != null)
        {
            Ray click_ray = camera.ScreenPointToRay(screen_position);

            // Hits are limited to RAY_CAST_DISTANCE (100 units) and to the layers set in the
            // bitmask. The returned object is the hit collider's GameObject.
            if (Physics.Raycast(click_ray, out hit_info, RAY_CAST_DISTANCE, layer_mask))
            {
                return hit_info.collider.gameObject;
            }
        }

        return null;
    }

    public static void reset_locals(this Transform transform)
    {
        // Uses MathHelper's cached constants.
        transform.localPosition = MathHelper.VECTOR3_ZERO;
        transform.localRotation = MathHelper.QUATERNION_IDENTITY;
        transform.localScale = MathHelper.VECTOR3_ONE;
    }

    public static void set_locals(this GameObject copy_to, GameObject copy_from)
    {
        set_locals(copy_to.transform, copy_from.transform);
    }

    public static void set_locals(this GameObject copy_to, Transform copy_from)
    {
        set_locals(copy_to.transform, copy_from);
    }

    public static void set_locals(this Transform copy_to, GameObject copy_from)
    {
        set_locals(copy_to, copy_from.transform);
    }

    public static void set_locals(this Transform copy_to, Transform copy_from)
    {
        // Every set_locals overload ends here and copies local position, rotation and scale, not
        // world values.
        copy_to.localPosition = copy_from.localPosition;
        copy_to.localRotation = copy_from.localRotation;
        copy_to.localScale = copy_from.localScale;
    }

    public static string get_game_object_hierarchy(Transform transform)
    {
        if (transform == null)
            return string.Empty;

        string scene_name = null;
        // Uses the active scene's name, which may not be the scene the object belongs to.
        scene_name = SceneManager.GetActiveScene().name;

        string current_string = string.Empty;
        current_string += get_game_object_scene_hierarchy(transform.parent);

        // For object "Gun" under root "Player" in active scene "Level1", the result is
        // "Level1/Player/Gun".
        return scene_name + current_string + "/" + transform.name;
    }

    public static string get_game_object_scene_hierarchy(Transform transform)
    {
        if (transform == null)
            return string.Empty;

        string current_string = string.Empty;
        // Recurses up to the root, so each ancestor adds "/name" in root-first order.
        current_string += get_game_object_scene_hierarchy(transform.parent);

        return current_string + "/" + transform.name;
    }

    // checks a percent chance from 0.0f to 1.0f
    public static bool chance_check(float chance)
    {
        // 0% or less
        if (chance <= 0f)
            return false;
        // 100% or greater will always return true
        else if (chance >= 1f)
            return true;

        // True when Random.value is below chance. With chance 0.25 it passes about a quarter of
        // the time.
        return ((UnityEngine.Random.value - chance) < 0f);
    }

    public static Transform find_transform_in_children(this Transform source, string name)
    {
        // Searches only immediate children and returns the first exact, case-sensitive name match.
        foreach (Transform child in source)
        {
            if (child.name == name)
                return child;
        }

        return null;
    }

    public static void start_coroutine(this MonoBehaviour script, IEnumerator routine, bool stop_all_first)
    {
        // Stops every coroutine started on this script, including pending wait_to_call routines.
        if (stop_all_first)
            script.StopAllCoroutines();

        script.StartCoroutine(routine);
    }

    public static T add_child<T> (this MonoBehaviour parent, string child_name) where T : Component
    {
        GameObject new_child = new GameObject(child_name);

        // setup the new game object and add the new component, zero out the local vectors so we can set the edit time vectors easily
        new_child.transform.parent = parent.transform;
        new_child.transform.reset_locals();

        // special case adding in transform (all game objects get it by default in Unity, so we need it here or error out)
        if (typeof(T) == typeof(Transform))
            return new_child.transform as T;

        return new_child.AddComponent<T>();
    }

    public static T clone<T> (this T comp, bool in_place = true) where  T : Component
    {
        // Instantiate without a parent puts the clone at the scene root with the source's world
        // pose.
        GameObject new_clone = GameObject.Instantiate(comp.gameObject);

        if (new_clone == null)
            return null;

        if (in_place)
        {
            // In place, the clone gets the same parent and the same local values, so it overlaps
            // the original.
            new_clone.transform.parent = comp.transform.parent;
            new_clone.transform.localPosition = comp.transform.localPosition;
            new_clone.transform.localRotation = comp.transform.localRotation;
            new_clone.transform.localScale = comp.transform.localScale;
        }

        return new_clone.GetComponent<T>();
    }

    public static void wait_to_call( this MonoBehaviour script, Action action, float delay = 0.0f, bool end_of_frame = false)
    {
        // Unity cannot start a coroutine on an inactive object, so the action is dropped without
        // running.
        if (!script.gameObject.activeInHierarchy)
            return;

        script.StartCoroutine(wait_routine(action, delay, end_of_frame));
    }

    private static IEnumerator wait_routine(Action action, float delay, bool end_of_frame)
    {
        // The action never runs synchronously. A positive delay waits in scaled time, optionally
        // followed by end of frame. With no delay, end_of_frame waits for the end of the current
        // frame, and otherwise it waits one frame. If the host object is disabled or destroyed
        // first, the coroutine stops and the action never runs.
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
            if (end_of_frame)
                yield return WAIT_FOR_END_OF_FRAME;
        }
        else if (end_of_frame)
        {
            yield return WAIT_FOR_END_OF_FRAME;
        }
        else
        {
            // wait one frame
            yield return null;
        }

        action();

        yield break;
    }

    public static bool compare(int value, int target, CompareType search_type)
    {
        // Returns whether value stands in the chosen relation to target. For example, compare(5,
        // 3, GreaterThan) is true, and an unlisted CompareType gives false.
        switch (search_type)
        {
            case CompareType.Equal:
                {
                    if (value != target)
                        return false;

                    break;
                }
            case CompareType.GreaterThan:
                {
                    if (value <= target)
                        return false;

                    break;
                }
            case CompareType.GreaterThanOrEqual:
                {
                    if (value < target)
                        return false;

                    break;
                }
            case CompareType.LessThan:
                {
                    if (value >= target)
                        return false;

                    break;
                }
            case CompareType.LessThanOrEqual:
                {
                    if (value > target)
                        return false;

                    break;
                }
            default:
                return false;
        }

        return true;
    }
    
    // THIS LERPS AROUND LOCALS FOR NOW
    public static IEnumerator lerp_position_coroutine(Transform target, Vector3 start_position, Vector3 end_position, float duration)
    {
        if (target == null || duration <= 0.0f)
            yield break;

        float time = 0f;
        float t = 0f;

        // While paused, time is not accumulated and the loop yields each frame without moving. For
        // a duration of 0.5 at 60 frames per second, t grows by about 0.033 per frame and ends
        // after roughly 30 frames.
        while (t < 1)
        {
            if (!IsWorldPaused)
            {
                // If the target is destroyed or inactive, the coroutine exits without the final
                // snap below.
                if (target == null || !target.gameObject.activeInHierarchy)
                    yield break;

                target.localPosition = Vector3.Lerp(start_position, end_position, t);

                time += Time.deltaTime;
                t = time / duration;
            }

            yield return WAIT_FOR_END_OF_FRAME;
        }

        // The last loop step usually leaves t just below 1, so the exact end position is set here.
        if (target != null)
            target.localPosition = end_position;
    }

    public static bool is_active(Behaviour mb)
    {
        // A Behaviour counts as active only if it is enabled and its GameObject is active in the
        // hierarchy.
        return (mb != null && mb.enabled && mb.gameObject.activeInHierarchy);
    }

    public static bool is_active(GameObject go)
    {
        return (go != null && go.activeInHierarchy);
    }

    public static T get_next_enum_value<T>(T source) where T : struct
    {
        T[] values = (T[])Enum.GetValues(source.GetType());
        // IndexOf finds the first matching value, so a value not in the enum gives -1 + 1 = 0.
        int current_enum = Array.IndexOf(values, source) + 1;

        // Wraps around: for values {A, B, C}, C returns A.
        return (values.Length == current_enum) ? (values[0]) : (values[current_enum]);
    }

    #region Classes
    // NEEDED BECAUSE KEY VALUE PAIR ISN'T SERIALIZABLE BY UNITY
    [System.Serializable]
    public class Pair<T, U>
    {
        /// <summary>
        /// SerializeField lets Unity serialize the private fields, and the properties give code
        /// access.
        /// </summary>
        [SerializeField] T first;
        [SerializeField] U second;
        public Pair() { }
        public Pair(T t, U u) { set(t, u); }
        public T First { get { return first; } set { first = value; } }
        public U Second { get { return second; } set { second = value; } }
        public void set(T t, U u)
        {
            First = t;
            Second = u;
        }
    }
    #endregion
}
