//=================================================================================================
///	\file	UnityHelper.cs
///	\date	03/09/2014
//=================================================================================================
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is all functions pretaining to Unity API stuff.
/// seems to be very common to need simple interactions
/// with text and textures and transform randomizing.
/// </summary>
public static class UnityHelper {
	
	///////////
	// OBJECTS
	///////////
	#region OBJECTS
	/// <summary>
	/// This destroys all components in the gameObject besides MeshRenderer, MeshFilter
	/// and Transform. Excluded_types can optionally be given.
	/// EX: UnityHelper.destroy_non_visual_components(Camera.main.gameObject, typeof(SpriteRenderer), typeof(Collider2D));
	///     This will destroy all components on the Camera's gameObject besides:
	///     MeshRenderer, MeshFilter, Transform, SpriteRenderer, Collider2D
	/// </summary>
	public static void destroy_non_visual_components(GameObject game_object, params System.Type[] excluded_types) {
		// Returns quietly on a null object; the loop below destroys every component whose exact
		// runtime type is neither MeshRenderer, MeshFilter, Transform nor listed in
		// excluded_types.
		if(game_object == null) { return; }
        Component[] components = game_object.GetComponents<Component>();
        System.Type c_type = null;
        foreach (Component c in components) {
            c_type = c.GetType();
            if (c_type == typeof(MeshRenderer) || c_type == typeof(MeshFilter) || c_type == typeof(Transform)) {
                continue;
            }
            if (excluded_types != null && excluded_types.Length > 0) {
                // Matching uses exact type equality, so listing a base class does not spare
                // components of its derived types; null entries in excluded_types are ignored.
                bool is_excluded = System.Array.FindIndex(excluded_types, x => x != null && x == c_type) >= 0;
                if (is_excluded) { continue; }
            }
            GameObject.Destroy(c);
        }
	}
	
	public static void destroy_non_visual_components(Component component) {
		if(component == null) { return; }
		// Passes no excluded types, so only the three built-in kept types survive on the object.
		destroy_non_visual_components(component.gameObject);
	}
	
	public static void destroy_non_visual_components_recursive(GameObject game_object, params System.Type[] excluded_types) {
		if(game_object == null) { return; }
		Transform transform = game_object.transform;
        // Descendants are processed depth-first before the object itself, so the whole subtree
        // loses its non-visual components.
        foreach (Transform t in transform) { destroy_non_visual_components_recursive(t.gameObject, excluded_types); }
		destroy_non_visual_components(game_object, excluded_types);
	}
	
	public static void destroy_children(GameObject game_object) {
		if(game_object == null) { return; }
        // Destroy is deferred until after the current frame's update, so the child list stays
        // intact while this loop walks it.
        foreach (Transform t in game_object.transform) { GameObject.Destroy(t.gameObject); }
	}
	
	public static void set_parent_preserve_scale(Transform target_transform, Transform parent_transform) {
		if(target_transform == null || parent_transform == null) { return; }
		// Assigning parent keeps the world transform, which rewrites localScale to compensate for
		// the new parent's scale; saving and restoring the local value keeps the object's local
		// scale unchanged.
		Vector3 lossy_scale = target_transform.localScale;
		target_transform.parent = parent_transform;
		target_transform.localScale = lossy_scale;
	}
	#endregion
	
	///////////
	// TEXTURE
	///////////
	#region TEXTURE
	public static Texture2D get_texture(GameObject game_object) {
		if(game_object == null) { return null; }
		Renderer renderer = game_object.GetComponent<Renderer>();
		if(renderer == null) { return null; }
		// Reading renderer.material gives this renderer its own material instance; the cast below
		// yields null when the main texture is not a Texture2D.
		if(renderer.material == null) { return null; }
		return renderer.material.mainTexture as Texture2D;
	}
	
	public static void set_texture(GameObject game_object, Texture2D texture) {
		if(game_object == null) { return; }
		Renderer renderer = game_object.GetComponent<Renderer>();
		if(renderer == null) { return; }
		if(renderer.material == null) { return; }
		renderer.material.mainTexture = texture;
	}
	#endregion
	
	/////////
	// RANDOM
	/////////
	#region RANDOM
	public static bool get_random_chance_from_percentage(int percent_chance) {
        // Out-of-range percentages are not clamped; they always return false.
        if (percent_chance > 100 || percent_chance < 0) { return false; }
        // The integer Range excludes its upper bound, giving 1 to 100; with 30, the 30 values 1
        // through 30 succeed, 0 never succeeds and 100 always does.
        int random = Random.Range(1, 101);
        return random <= percent_chance;
	}
    
    public static bool get_random_chance_from_0_to_1(float percentage) {
        if (percentage > 1 || percentage < 0) { return false; }
        // Random.value can return exactly 0, so zero is rejected here to guarantee it never
        // succeeds.
        if (percentage == 0) { return false; }
        return Random.value <= percentage;
    }
    #endregion

    //////////
    // OTHERS
    //////////
    #region OTHERS
    static System.Collections.IEnumerator wait_routine(System.Action action, float delay, bool end_of_frame)
    {
        // A positive delay waits that many seconds; otherwise, without end_of_frame, it waits one
        // fixed update, so the action never runs in the same step it was scheduled.
        if (delay > 0f) {
            yield return new WaitForSeconds(delay);
        } else {
            if (!end_of_frame) { yield return new WaitForFixedUpdate(); }
        }
        // With delay 0 and end_of_frame true, this is the only wait before the action runs.
        if (end_of_frame) { yield return new WaitForEndOfFrame(); }
        action();
    }
    #endregion
}
