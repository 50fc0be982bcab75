using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// Used to directly load a resource and manage its use.  
/// Also used to automatically reclaim the resources when the resource loader object is destroyed.
/// 
/// Reference implementation of how to use ResourceManager.
public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Keyed by GameObject name, so a later loader with the same name replaces the earlier entry.
    /// </summary>
    static Dictionary<string, ResourceLoader> s_all_loaders = new Dictionary<string, ResourceLoader>();
    
    [SerializeField] bool m_wait_for_end_of_frame_to_unload = false;
    /// A unique ID for this loader
    [SerializeField] string m_loader_id;
    [SerializeField] bool m_is_caching;
    [SerializeField] Legacy.ResourceManager.ResourceId m_resource_id;
    [SerializeField] string m_or_resource_path;
    [SerializeField] GameObject m_or_prefab;
    [SerializeField] bool m_destroy_on_unload = false;

    [SerializeField] ResourceID m_resource_id_new = null;
    [SerializeField] bool m_unload_on_machine_switch = true;

    private bool m_unload_from_machine_close = false;
    
    /// The gameObject representing the spawned object via the resource manager.
    public GameObject CachedResource{ get; private set; }

    public string LoaderID
    {
        get { return m_loader_id;  }
        set { m_loader_id = value; }
    }

    public bool IsCaching
    {
        get { return m_is_caching; }
        set { m_is_caching = value; }
    }

    public Legacy.ResourceManager.ResourceId ResourceId
    {
        get { return m_resource_id; }
        set { m_resource_id = value; }
    }

    public string ResourcePath
    {
        get { return m_or_resource_path; }
        set { m_or_resource_path = value; }
    }

    public GameObject Prefab
    {
        get { return m_or_prefab; }
        set { m_or_prefab = value; }
    }

    public bool DestroyLoaderOnUnload
    {
        get { return m_destroy_on_unload; }
        set { m_destroy_on_unload = value; }
    }

    public ResourceID ResourceIDNew
    {
        get { return m_resource_id_new; }
    }

    public void Awake()
    {
        // Make sure this is never null, legacy code still relies on it.
        if (m_resource_id_new == null)
        {
            m_resource_id_new = new ResourceID();
        }

        s_all_loaders[this.name] = this;
    }

    public void OnDestroy()
    {
        s_all_loaders.Remove(gameObject.name);
        MachineProxy.on_machine_close_event -= on_machine_close_listener;
    }

    public static ResourceLoader get_loader_from_id(ResourceID resource_id)
    {
        // Invalid IDs return null at once rather than being compared with every loader.
        if (!resource_id.IsValid)
        {
            return null;
        }

        foreach (ResourceLoader loader in s_all_loaders.Values)
        {
            if (loader.m_resource_id_new.ID == resource_id.ID)
            {
                return loader;
            }
        }

        return null;
    }

    public static ResourceLoader get_loader_from_id(Legacy.ResourceManager.ResourceId id)
    {
        foreach (ResourceLoader loader in s_all_loaders.Values)
        {
            if (loader.ResourceId == id)
            {
                return loader;
            }
        }
        return null;
    }

    public static ResourceLoader get_loader_from_name(string loader_name)
    {
        foreach (string name in s_all_loaders.Keys)
        {
            // Stored names carry the "Loader" suffix added by create_new_loader, so passing "Map"
            // finds "MapLoader".
            if (name == loader_name + "Loader")
            {
                return s_all_loaders[name];
            }
        }
        return null;
    }

    public GameObject load()
    {
        // Load up the resource, if not already within the gameObject.
        if (CachedResource == null)
        {
            // New Resource path
            if (m_resource_id_new.IsValid)
            {
                // A valid new-style ID wins; the legacy id, path and prefab fields are then
                // ignored.
                CachedResource = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_resource_id_new, transform, false);
            }
            // Legacy Resource path
            else
            {
                // Load the resource.
                string resource_path = ResourcePath;

                // If non-default, use this.  If default, resource_path will be ignored anyway.
                if (ResourceId != Legacy.ResourceManager.ResourceId.INVALID)
                {
                    resource_path = Legacy.ResourceManager.resource_id_to_path(ResourceId);
                }

                // Then, instantiate it and move it to the correct location.
                GameObject prefab = Prefab;
                // A path from either source overrides the Prefab field, which is used only when
                // both are unset.
                if (!string.IsNullOrEmpty(resource_path))
                {
                    prefab = Legacy.ResourceManager.load_from_resources<GameObject>(resource_path);
                }
                CachedResource = Utility.instantiate_child_to_parent(prefab, this.gameObject, true, true, true);
            }
        }

        if (m_unload_on_machine_switch)
        {
            // Removing before adding keeps exactly one subscription however often load() is
            // called, so one machine close causes one unload.
            MachineProxy.on_machine_close_event -= on_machine_close_listener;
            MachineProxy.on_machine_close_event += on_machine_close_listener;
        }

        // Activate the resource.
        CachedResource.SetActive(true);
        
        // Pass it back to the caller just in case.
        return CachedResource;
    }

    public void unload()
    {
        if (!m_wait_for_end_of_frame_to_unload)
        {
            unload_internal();
        }
        else
        {
            // The work waits for the end of the current frame before deactivating or destroying
            // anything.
            StartCoroutine(unload_coroutine());
        }
    }

    private IEnumerator unload_coroutine()
    {
        yield return new WaitForEndOfFrame();
        unload_internal();
    }

    private void unload_internal()
    {
        if (CachedResource == null)
        {
            return;
        }

        // Deactivate the resource.
        CachedResource.SetActive(false);

        // If we're not caching, destroy the resource.
        if (!IsCaching || DestroyLoaderOnUnload || m_unload_from_machine_close)
        {
            // A machine-close unload or a self-destroying loader destroys the instance even when
            // caching is on; otherwise a caching loader only deactivates it so load() can reuse
            // it.
            Destroy(CachedResource);
            CachedResource = null;

            if (m_unload_on_machine_switch)
            {
                // The listener is dropped only once the instance is gone; a cached instance keeps
                // it, so a later machine close can still destroy it.
                MachineProxy.on_machine_close_event -= on_machine_close_listener;
            }
        }

        // If we should destroy the loader, do so.
        if (DestroyLoaderOnUnload)
        {
            // Destroying the GameObject also runs OnDestroy, which removes this loader from
            // s_all_loaders.
            Destroy(gameObject);
        }

        // Unload unused assets (this only happens if there's an actual resource.  instance ids don't apply)
        if (ResourceId != Legacy.ResourceManager.ResourceId.INVALID || !String.IsNullOrEmpty(ResourcePath))
        {
            // Resources loaded through the new ResourceID are not covered by this check.
            MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
        }

        // Cleared after every unload so the next ordinary unload honours caching again.
        m_unload_from_machine_close = false;
    }

    /// <summary>
    /// Creates a new, empty loader node in the hirearchy at a given location, which will be destroyed when its resource is unloaded.  
    /// The caller is responsible for filling in whatever resource the loader is supposed to handle.
    /// </summary>
    /// <param name="base_name">Base name of the loader.  Will be appended with 'Loader' to be distinctive.</param>
    /// <param name="parent_object">The parent of the new carrier object.</param>
    /// <returns>The carrier object that can be used to specify what resource to get.</returns>
    public static ResourceLoader create_new_loader(string base_name, GameObject parent_object)
    {
        // Create the new object as a child of 'parent_object', then reset a few of the transform properties.
        GameObject load_obj = new GameObject(base_name + "Loader");
        Transform load_obj_transform = load_obj.transform;
        // The local transform is reset after parenting, placing the loader exactly at the parent's
        // origin with unit scale.
        load_obj_transform.parent = parent_object.transform;
        load_obj_transform.localPosition = MathHelper.VECTOR3_ZERO;
        load_obj_transform.localEulerAngles = MathHelper.VECTOR3_ZERO;
        load_obj_transform.localScale = MathHelper.VECTOR3_ONE;

        // Instantiate the new resource loader carrier.
        ResourceLoader res_load = load_obj.AddComponent<ResourceLoader>();
        // The first unload therefore destroys both the resource and this carrier object.
        res_load.DestroyLoaderOnUnload = true;

        return res_load;
    }

    public static ResourceLoader find_loader(string loader_name)
    {
        if (!string.IsNullOrEmpty(loader_name))
        {
            // GameObject.Find returns only active objects, and only the first one with this name.
            GameObject loader_object = GameObject.Find(loader_name);
            if (loader_object != null)
            {
                return loader_object.GetComponent<ResourceLoader>();
            }
        }

        return null;
    }

    private void on_machine_close_listener()
    {
        // Set before unload() so unload_internal destroys even a cached instance; with deferred
        // unloading the flag stays set until the coroutine runs.
        m_unload_from_machine_close = true;
        unload();
    }
}
