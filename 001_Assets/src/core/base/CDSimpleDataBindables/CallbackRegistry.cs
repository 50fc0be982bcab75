using UnityEngine;
using System.Collections.Generic;


/// <summary> A registry of named callbacks that take an index and a touched object</summary>
public class CallbackRegistry : ICallbackRegistry
{
    // registry to keep lookups fast
    private Dictionary<string, CallbackRegistryDelegate> m_callbacks = new Dictionary<string, CallbackRegistryDelegate>();

    // register a simple callback
    public void register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks[name] = callback;
    }

    // execute the callback if we have one
    public bool call(string name, int index, GameObject game_object)
    {
        CallbackRegistryDelegate callback = null;
        if (m_callbacks.TryGetValue(name, out callback))
        {
            if (callback != null)
            {
                callback(index, game_object);
            }

            return true;
        }

        return false;
    }

    private static ICallbackRegistry find_next_registry(ref Transform game_object_transform)
    {
        while (game_object_transform != null)
        {
            MonoBehaviour[] behaviours = game_object_transform.GetComponents<MonoBehaviour>();
            for (int i = 0; i < behaviours.Length; ++i)
            {
                ICallbackRegistry callbacks = behaviours[i] as ICallbackRegistry;
                if (callbacks != null)
                {
                    game_object_transform = game_object_transform.parent;

                    return callbacks;
                }
            }

            // advance up the hierarchy
            game_object_transform = game_object_transform.parent;
        }

        return null;
    }

    // find a registry that MAY exist on this, or a parent in the game_object hierarchy
    public static ICallbackRegistry find_registry(GameObject starting_game_object, ICallbackRegistry search_start_registry = null)
    {
        Transform game_object_transform = starting_game_object.transform;
        ICallbackRegistry result = null;

        // try and find the specified search registry to use as the parent.
        if (search_start_registry != null)
        {
            while (result != search_start_registry && game_object_transform != null)
            {
                result = find_next_registry(ref game_object_transform);
            }
        }

        return find_next_registry(ref game_object_transform);

    }

    // special callback method. Recursively calls registries until one returns true (ie. found and executed its callback)
    public static bool call_any(string name, int index, GameObject game_object, GameObject search_start)
    {
        ICallbackRegistry registry_const = find_registry(search_start);

        while (registry_const != null && registry_const.call(name, index, game_object) == false)
        {
            registry_const = find_registry(search_start, registry_const);
        }
        return registry_const != null;
    }
}
