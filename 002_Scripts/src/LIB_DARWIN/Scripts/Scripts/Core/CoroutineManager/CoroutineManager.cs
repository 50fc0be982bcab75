using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
A singleton-esque object that announces its presence for all other objects to use via its get-only instance
variable, ideally replacing all direct CoroutineManager.Instance variables out there.

Prefabbed at Resources/GlobalCoroutineManager.
*/
public class CoroutineManager : MonoBehaviour
{
	// Internal struct used to uniquely identify coroutines running by object and name.
	private struct CoroutineInfoKey
	{
		/// <summary>
		/// A key is identified by the owner reference plus the coroutine name.
		/// </summary>
		public CoroutineInfoKey(System.Object owner, string coroutine_name)
		{
			m_owner = owner;
			m_coroutine_name = coroutine_name;
		}
		
		public System.Object m_owner;
		public string m_coroutine_name;
	}

	//Structure that can tell if two CoroutineInfoKeys are equal.
	private class CoroutineInfoKeyComparer : IEqualityComparer<CoroutineInfoKey>
	{
		public bool Equals(CoroutineInfoKey key1, CoroutineInfoKey key2)
		{
			// == on System.Object compares references, while strings compare by value. Two
			// distinct owners whose Equals override says they are equal still form separate keys.
			if (key1.m_owner == key2.m_owner && key1.m_coroutine_name == key2.m_coroutine_name)
			{
				return true;
			}
			
			return false;
		}
		/**<
Calculate the hash code for a CoroutineInfoKey.  xor the hash codes for the owner component and name component.
*/  
		public int GetHashCode(CoroutineInfoKey key)
		{
			// Equal keys always hash equally: both parts come from the same owner reference and
			// the same string value.
			return (key.m_owner.GetHashCode() ^ key.m_coroutine_name.GetHashCode()).GetHashCode();
		}
	}
	
	// Prefab path name to locate the grim corpse of this singleton using Resource.Load
	public const string COROUTINE_MANAGER_NAME = "GlobalCoroutineManager";

	// Directory the CoroutineManager prefab is stored in
	public const string COROUTINE_MANAGER_ASSET_DIRECTORY = "Assets/Resources";

	// Asset path the CoroutineManager prefab is stored in
	public const string COROUTINE_MANAGER_ASSET_PATH = "Assets/Resources/GlobalCoroutineManager.prefab";

	// Number of coroutines components attached to the Coroutine Manager when apawned
	public const int NUM_COROUTINE_SLOTS = 40;

	// Singleton... instance
	private static CoroutineManager s_instance = null;

	// A list of coroutine components available to use
	private Queue<CoroutineComponent> m_available_coroutines;

	// Mapping of unique running coroutines to components running them.
	private Dictionary<CoroutineInfoKey, CoroutineComponent> m_info_to_component = new Dictionary<CoroutineInfoKey, CoroutineComponent>();
	
	// Returns an established global instance of CoroutineManager. Can't be null.
	public static CoroutineManager Instance
	{
		// Lookup order is the cached instance, then a scene object named GlobalCoroutineManager,
		// then a new copy of the prefab from Resources.
		get
		{ // simple singleton logic behind the scenes
		  // only if it doesn't exist is loading and instantiating actually required
			if(s_instance == null) // fall back to loading from a prefab
			{
				GameObject corpse = GameObject.Find(COROUTINE_MANAGER_NAME);
				if(corpse == null)
				{ // but only if this search also fails
					UnityEngine.Object prefab_asset = Resources.Load(COROUTINE_MANAGER_NAME);
					// Unity appends a suffix to instantiated names. Renaming the copy lets
					// GameObject.Find locate it if the static reference is lost.
					corpse = Instantiate(prefab_asset) as GameObject;
					corpse.name = COROUTINE_MANAGER_NAME;
				}
				// If the found object lacks the manager component, one is added to it.
				s_instance = corpse.GetComponent<CoroutineManager>();

				if(s_instance == null)
					s_instance = corpse.AddComponent<CoroutineManager>(); // safe measure

				// mark with DoNotDestroy - persistence when loading new scenes
				DontDestroyOnLoad(corpse);
			}
			return s_instance;
		}
	}
	
	/// <summary>
	/// The pool starts with whatever CoroutineComponents the object already carries. More are added
	/// on demand and go back to the queue when done.
	/// </summary>
	void Awake()
	{
		// Get the CoroutineComponents...
		m_available_coroutines = new Queue<CoroutineComponent>(GetComponents<CoroutineComponent>());
	}

	// Starts either a tracked or untracked coroutine routine on a component.  
	// calling_object supplies a unique identifier of who is calling start_coroutine and the coroutine_name forms
	// the rest of the unique identifier.  Pass null for calling_object if you do not need to pause this coroutine.
	public bool start_coroutine(System.Object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
	{
		// Already running?
		CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
		// Each owner-and-name pair can run only once at a time. A second start returns false and
		// leaves the first one running.
		if(m_info_to_component.ContainsKey(key))
		{
			log_warning_internal("start_coroutine was already running coroutine " + coroutine_name);
			return false;
		}

		// grow a component if we have to
		if(m_available_coroutines.Count == 0)
			m_available_coroutines.Enqueue(gameObject.AddComponent<CoroutineComponent>());

		// Give this to a waiting CoroutineComponent
		CoroutineComponent running_component = m_available_coroutines.Dequeue();

		// Also, track it in our dictionary, keyed to the name
		m_info_to_component.Add(new CoroutineInfoKey(calling_object, coroutine_name), running_component);

		// Start it!
		return running_component.start_coroutine(calling_object, coroutine_name, coroutine_return_value);
	}

	// Stops a coroutine with a given name previously begin to be tracked by start_coroutine.  Calling
	// stop_coroutine is the supported way for stopping a coroutine that has already been started.
	public void stop_coroutine(System.Object calling_object, string coroutine_name)
	{
		CoroutineComponent running_component = null;
		
		// find the component with the coroutine running
		CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
		// Stopping a pair that was never started, or that already finished, does nothing.
		if(m_info_to_component.TryGetValue(key, out running_component) == false)
		{
			log_debug_internal("Coroutine " + coroutine_name + " was not present in the dictionary when it was stopped");
			return;
		}

		// orphaned?  
		running_component.stop_coroutine();
	}

	// New and improved callback from a CoroutineComponent that removes it
	// from the active dictionary and puts it back into the available list
	public void on_coroutine_complete(CoroutineComponent component)
	{
		// Manage the data structures...
		bool removed = m_info_to_component.Remove(new CoroutineInfoKey(component.CallingObject, component.CoroutineName));
		if(removed == false)
		{
			log_error_internal("CoroutineComponent " + component.CoroutineName + " was not present in the dictionary upon removal");
		}
		
		// The component always returns to the pool, even when its key was not found.
		m_available_coroutines.Enqueue(component);
	}
	
	/**<
Stop all the coroutines running and all the children coroutines spawned by this object.

NOTE: If the caller wants this to clean up the CoroutineComponent's they will
need ensure that there are currently no children coroutine running in the manager and
either pass NULL for the calling object or ensure the current coroutines caller paremeter is NULL.
*/ 
	public void stop_all_coroutines()
	{
		// Each stop_coroutine removes its entry through on_coroutine_complete, which changes the
		// dictionary. The foreach therefore stops after one item and enumeration restarts;
		// carrying on would throw InvalidOperationException.
		while(m_info_to_component.Count > 0)
		{
			foreach(KeyValuePair<CoroutineInfoKey, CoroutineComponent> iter in m_info_to_component)
			{
				iter.Value.stop_coroutine();
				break;
			}
		}
	}

	// <<private interface>> -----------------------

	private void log_debug_internal(string message)
	{
	}

	private void log_warning_internal(string message)
	{
	}
	
	private void log_error_internal(string message)
	{
	}
}
