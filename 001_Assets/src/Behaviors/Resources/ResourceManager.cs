using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools instances per int resource id. Instances are built from prefabs whose paths come from
/// ResourceRecords.
/// </summary>
public class ResourceManager : MonoBehaviourSingleton<ResourceManager>
{
	// -------------------------------------------------------------------------------
	// Data
	// -------------------------------------------------------------------------------
	
	// our cache of unused shareables, stored here for future use/reuse.
	private Dictionary<int, List<Component>> m_pool_objects = new Dictionary<int, List<Component>>();


	// -------------------------------------------------------------------------------
	// Public
	// -------------------------------------------------------------------------------
	// generic creator
	public T create<T>(ResourceID resource_id, Transform parent, bool reset_transform = true) where T : Component,IPoolResource
	{
		if( resource_id == null )
			return null;
		
		T instance = fetch_pool_resource<T>(resource_id);
		if( instance == null )
			return null;
		
		// Assigning parent keeps the world position, so the local values are then reset or copied
		// from the prefab.
		instance.transform.parent = parent;

        if (reset_transform)
        {
            GameHelper.reset_locals(instance.transform);
        }
        else
        {
            // Pooled instances have no prefab at hand, so matching the prefab's locals costs an
            // extra load.
            GameObject original = load_prefab(resource_id);
            if (original != null)
            {
                GameHelper.set_locals(instance.transform, original);
            }
            else
            {
                Debug.LogError(this + " create<T>: Failed to load Prefab associated with " + resource_id.ID);
            }
        }

		return instance; 
	}
		
	
	// identical to create<T> except the resource returned is a GameObject
	// rather than a component.
	public GameObject create(ResourceID resource_id, Transform parent = null, bool reset_transform = true)
	{
		// Unlike create<T>, this also rejects ids that are not positive.
		if( resource_id == null || resource_id.IsValid == false )
			return null;
			
		// create a new object or fetch a pooled one
		GameObject instance = null;
		GameObject original = null;
		
		// A pooled instance comes back in whatever active state it was returned in; nothing here
		// reactivates it.
		Component pool_resource = this.fetch_pool_resource(resource_id.ID);
		if( pool_resource == null )
		{
			// The prefab is kept so the branch below can reuse it instead of loading it a second
			// time.
			original = this.load_prefab(resource_id);
			if( original == null )
				return null;
			
			instance = GameObject.Instantiate(original) as GameObject;
			// Strips the suffix that Instantiate appends, so the name matches the prefab.
			instance.name = instance.name.Replace("(Clone)",null);
		}
		else
		{
			instance = pool_resource.gameObject;
		}
		
		// set parent
		if (parent != null)
		{
			instance.transform.parent = parent;
		}
		
		// reset transform?
        if (reset_transform)
        {
            GameHelper.reset_locals(instance.transform);
        }
        else
        {
			if (original == null)
			{
				original = load_prefab(resource_id);
			}
			
            if (original != null)
            {
                GameHelper.set_locals(instance.transform, original);
            }
            else
            {
                Debug.LogError(this + " create<T>: Failed to load Prefab associated with " + resource_id.ID);
            }
        }
		
		return instance;
	}
	

	// Allocates and caches number in shareable catalog if none are available.
	public void preload<T>(ResourceID resource_id, Transform parent = null) where T : Component,IPoolResource
	{
		// is pooling enabled?
		if( resource_id == null || resource_id.PreloadCount <= 0 )
			return;
			
		// Only the shortfall is created; for example, PreloadCount 5 with 2 already pooled gives
		// 3.
		int count = resource_id.PreloadCount - fetch_pool_list(resource_id.ID).Count;
		if( count <= 0 )
			return;
		
		// push new ones on the stack
		List<T> temp = new List<T>(count);
		while( count > 0 )
		{
			// A failed creation still decrements count, so the loop always ends.
			T resource = this.create<T>(resource_id, parent, false);
			if( resource != null )
				temp.Add(resource);
				
			--count;
		}
				
		// since these newly created resources are standalone, we'll move them to the top of the pool stack, making sure that they
		// are returned first (and not the oldest ones which would be the worst thing ever) when calling create(...).
		while( temp.Count > 0 )
		{
			T resource = temp.pop();
			// Preloaded instances sit in the pool inactive.
			resource.gameObject.SetActive( false );
		    return_to_pool( resource );
		}
	}
	
	
	// Loads the prefab associated with the resource ID
	public GameObject load_prefab(ResourceID resource_id)
	{
		if (resource_id == null)
			return null;
		return load<GameObject>(resource_id); 
	}

	// Loads the requested Resource from the internal Unity Resource system (requires conversion of the ID to a readable path)
	public T load<T>(ResourceID resource_id) where T : class
	{
		if( resource_id == null )
			return null;
			
		// In edit mode this falls back to a linear search of the records.
		string path = ResourceRecords.Instance.get_path(resource_id);
		if( string.IsNullOrEmpty(path) )
			return null;
		
		// Null when the path has no asset or the asset is not a T.
		T resource = UnityEngine.Resources.Load(path) as T;

		return resource;
	}

	// Calls UnloadUnusedAssets() at the end of the frame (next frame when
	// called from the application or current frame when called in the editor).
	public void unload_unused_assets_next_frame()
	{
		// This cancels a pending unload so only one runs per frame, but it also stops any other
		// coroutine on this component.
		StopAllCoroutines();
		StartCoroutine(unload_unused_assets_next_frame_coroutine());
	}
	
	// Returns the given resource to the IPoolResource internal catalog.
	public void return_to_pool(IPoolResource pool_resource)
	{
		Component component = pool_resource as Component;
		// Resources that are not Components are ignored.
		if( pool_resource == null || component == null  )
			return;
			
		// The list is chosen by the instance's stored ResourceID. Membership is not checked, so
		// returning the same object twice adds it twice.
		List<Component> pool = fetch_pool_list(pool_resource.ResourceID);
		pool.Add( component );
	}
	
	
	// -------------------------------------------------------------------------------
	// Private
	// -------------------------------------------------------------------------------
	
	// Attempts to fetch a pooled instance of the given resource, if it fails it will create a new resource
	// based on the bank of saved resource IDs.
	private T fetch_pool_resource<T>(ResourceID resource_id) where T : Component,IPoolResource
	{        
		// reuse from the re-use cache if possible
		T resource = fetch_pool_resource(resource_id.ID) as T;
		// A pooled entry that is not a T has already been removed from the pool and is dropped
		// here.
		if( resource != null )
			return resource;
			
		// no luck, create a new one then	
		GameObject original = this.load_prefab(resource_id);				
		if( original == null )
			return null;
		
		GameObject instance = GameObject.Instantiate(original) as GameObject;
		instance.name = instance.name.Replace("(Clone)",null);
		resource = instance.GetComponent<T>();
		if( resource == null )
		{
			// A prefab without a T component yields nothing, and the spare instance is destroyed.
			GameHelper.destroy(instance);
			return null;
		}
		
		// Stamping the id lets return_to_pool file the instance under the same key.
		resource.ResourceID = resource_id.ID;
		return resource;
	}
	
	
	// Returns the pooled resource if any is available. Returns null otherwise.
	private Component fetch_pool_resource(int pool_key)
	{
		List<Component> pool = fetch_pool_list(pool_key);
		if( pool.Count == 0 )
			return null;
			
		return pool.pop();
	}
	
	
	// Will return the resource collection associated with the resource_id, and if one doesn't exist
	// it will create the mapping for the resource_id.
	private List<Component> fetch_pool_list(int pool_key)
	{
		List<Component> pool = null;
		if ( !m_pool_objects.TryGetValue(pool_key, out pool) )
		{
			// Reads create lists too, so every queried id keeps a list, even an empty one.
			pool = new List<Component>(50);
			m_pool_objects[pool_key] = pool; 
		}
			
		return pool;
	}
	
	// calls real close on next frame
	private IEnumerator unload_unused_assets_next_frame_coroutine()
	{
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
	}

	// Initializes the manager singleton.
	private void Awake()
	{
		// Registers this component as the singleton instance.
		MonoBehaviourSingleton<ResourceManager>.Instance = this;
	}
}
