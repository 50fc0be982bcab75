/*
 * Shows popup prefabs at a set of screen locations, with one visible popup per location and a
 * stack of waiting popups behind it. request_popup checks the enabled flag and a per-id cooldown,
 * takes a cached instance or loads the prefab from Resources under Popups/<style>/<id>, and then
 * either shows it through display_popup or pushes it onto that location's stack. display_popup
 * instantiates each id once into m_cached_popups, reparents it under the location's target and
 * hooks its events. When a popup reports completion, popup_complete_listener hides it and shows
 * the next waiting one. The same index i addresses m_popup_location_data, m_popup_stacks and
 * m_current_popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{
	private const string BASE_RESOURCE_ADDRESS = "Popups/";
	private const string GENERIC_STYLE = "Generic";

	[System.Serializable]
	private class PopupLocationData
	{
		public PopupLocations location;
		public Transform popup_target;
	}

	public enum PopupLocations
	{
		Center,
		BottomLeft,
		BottomRight
	}

	[SerializeField] private PopupLocationData[] m_popup_location_data;

	private Stack<GameObject>[] m_popup_stacks;
	private GameObject[] m_current_popups;
	private bool m_popups_enabled = true;
	private Dictionary<string, float> m_display_times = new Dictionary<string, float>();  // <- Popup Id, Time at which we can display the Popup
	private Dictionary<string, Popup> m_cached_popups = new Dictionary<string, Popup>();  // <- Popup Id, Popup Instance

	public static event Action<string> on_popup_complete_event;
	public static event Action<string> on_popup_animation_done_event;

	public bool PopupsEnabled { get { return m_popups_enabled; } }

	/// <summary>
	/// True while any location has an active current popup or still has popups waiting in its
	/// stack.
	/// </summary>
	public bool IsPopupShowing
	{
		get
		{
			foreach (GameObject popup in m_current_popups)
			{
				if (popup != null && popup.activeSelf)
				{
					return true;
				}
			}
			foreach (Stack<GameObject> popup_stack in m_popup_stacks)
			{
				if (popup_stack.Count > 0)
				{
					return true;
				}
			}
			return false;
		}
	}

	//-----------------------
	public void Awake()
	{
		// Sizes the current-popup array and the stacks from the inspector location count, so each
		// index i in later loops refers to the same location in all three arrays.
		Instance = this;

		m_current_popups = new GameObject[m_popup_location_data.Length];
		// Use the length as a guideline for the number of stacks to create.
		m_popup_stacks = new Stack<GameObject>[m_popup_location_data.Length];
		for (int i = 0; i < m_popup_location_data.Length; ++i)
		{
			m_popup_stacks[i] = new Stack<GameObject>();
		}
	}

	//-----------------------
	public void init()
	{
		// Hooks machine close so the instance cache is emptied then; each call adds the listener
		// again.
		MachineProxy.on_machine_close_event += on_machine_close_listener;
	}

	//-----------------------
	public void enable_popups()
	{
		m_popups_enabled = true;
	}

	//-----------------------
	public void disable_popups()
	{
		// Queued popups are dropped and visible ones are hidden, not destroyed, so cached
		// instances stay in m_cached_popups for reuse after enable_popups.
		m_popups_enabled = false;

		for (int i = 0; i < m_popup_location_data.Length; i++)
		{
			m_popup_stacks[i].Clear();
			if (m_current_popups[i] != null)
			{
				m_current_popups[i].SetActive(false);
				m_current_popups[i] = null;
			}
		}
	}

	//-----------------------
	public GameObject request_popup(bool override_current, PopupLocations location, string popup_id, string style = GENERIC_STYLE)
	{
		if (PopupsEnabled == false)
			return null;

		float display_time = 0.0f;
		// Cooldown gate: if a popup with CooldownTime 30 was accepted at Time.time 100, the stored
		// time is 130, and requests for the same id return null until then.
		if (m_display_times.TryGetValue(popup_id, out display_time))
		{
			if (display_time > Time.time)
				return null;			
		}

		string resource_address = BASE_RESOURCE_ADDRESS + style + "/" + popup_id;
		GameObject new_popup = null;
		// A cached id reuses its existing instance; otherwise the prefab asset is loaded here and
		// display_popup instantiates it.
		if (m_cached_popups.ContainsKey(popup_id))
		{
			new_popup = m_cached_popups[popup_id].gameObject;
		}
		else
		{
			new_popup = Legacy.ResourceManager.load_from_resources<GameObject>(resource_address);
		}

		if (new_popup == null)
			return null;

		for (int i = 0; i < m_popup_location_data.Length; i++)
		{
			if (m_popup_location_data[i].location == location)
			{
				Popup popup_gui = new_popup.GetComponent<Popup>();
				// Overriding is refused when the new popup's OverridePriority is lower than the
				// current one's, and equal priority replaces it. On success, the popups waiting at
				// this location are discarded.
				if (override_current)
				{
					if (m_current_popups[i] != null)
					{
						Popup current_popup_gui = m_current_popups[i].GetComponent<Popup>();
						if (popup_gui.OverridePriority < current_popup_gui.OverridePriority)
						{
							return null;
						}
					}
					m_popup_stacks[i].Clear();
				}

				// The cooldown starts when the request is accepted, even if the popup is only
				// queued below.
				if (popup_gui != null && popup_gui.CooldownTime > 0.0f)
				{
					m_display_times[popup_id] = Time.time + popup_gui.CooldownTime;
				}

				// Without override, a busy location queues the popup and the caller gets null
				// instead of the object.
				if (override_current || m_current_popups[i] == null)
				{
					return display_popup(location, new_popup);
				}
				m_popup_stacks[i].Push(new_popup);
				return null;
			}
		}
		return null;
	}

	//-----------------------
	GameObject display_popup(PopupLocations location, GameObject popup) 
	{
		if (PopupsEnabled == false)
			return null;

		if (popup == null)
			return null;

		for (int i = 0; i < m_popup_location_data.Length; i++)
		{
			if (m_popup_location_data[i].location == location)
			{
				// Reads the outgoing popup's playback time from its first AnimationState, so the
				// replacing popup can carry on from the same point.
				float animation_time = 0.0f;
				if (m_current_popups[i] != null)
				{
					Animation current_popup_animation = m_current_popups[i].GetComponentInChildren<Animation>();
					if (current_popup_animation != null)
					{
						if (current_popup_animation.isPlaying)
						{
							foreach (AnimationState state in current_popup_animation)
							{
								animation_time = state.time;
								break;
							}
						}
					}
				}

				if (m_current_popups[i] != null)
				{
					m_current_popups[i].SetActive(false);
				}

				string popup_id = popup.GetComponent<Popup>().PopupId;
				// Only the first display of an id instantiates; later displays reuse that
				// instance.
				if (m_cached_popups.ContainsKey(popup_id) == false)
				{
					GameObject instance = GameObject.Instantiate(popup) as GameObject;
					// Making sure to only init once.
					m_cached_popups[popup_id] = instance.GetComponent<Popup>();
				}

				m_current_popups[i] = m_cached_popups[popup_id].gameObject;
				m_current_popups[i].SetActive(true);

				Popup new_popup_gui = m_current_popups[i].GetComponent<Popup>();
				Vector3 current_local_position = m_current_popups[i].transform.localPosition;
				Vector3 current_local_scale = m_current_popups[i].transform.localScale;

				// Assigning transform.parent keeps the world position, so the saved local position
				// and scale are written back to place the popup relative to the new target.
				m_current_popups[i].transform.parent = m_popup_location_data[i].popup_target;
				m_current_popups[i].transform.localPosition = current_local_position;
				m_current_popups[i].transform.localScale = current_local_scale;

				if (new_popup_gui.AlwaysAnimateFromBeginning == false)
				{
					Animation current_popup_animation = m_current_popups[i].GetComponentInChildren<Animation>();
					if (current_popup_animation != null)
					{
						foreach (AnimationState state in current_popup_animation)
						{
							state.time = animation_time;
						}
					}
				}

				if (new_popup_gui != null)
				{
					// Removing before adding keeps a reused cached instance from holding the
					// listeners twice, which would raise the static events twice per completion.
					new_popup_gui.on_popup_complete_event -= popup_complete_listener;
					new_popup_gui.on_popup_complete_event += popup_complete_listener;
					new_popup_gui.on_popup_default_animation_done_event -= popup_animation_done_listener;
					new_popup_gui.on_popup_default_animation_done_event += popup_animation_done_listener;
				}

				return m_current_popups[i];
			}
		}
		return null;
	}

	//-----------------------
	private void popup_animation_done_listener(string popup_id)
	{
		if (on_popup_animation_done_event != null)
		{
			on_popup_animation_done_event(popup_id);
		}
	}

	//-----------------------
	private void popup_complete_listener(string popup_id)
	{
		// Matches by PopupId at every location. A match is hidden if it is cached and destroyed if
		// it is not (for example after the cache was cleared), and then the next queued popup at
		// that location is shown.
		for (int i = 0; i < m_popup_location_data.Length; i++)
		{
			if (m_current_popups[i] != null)
			{
				Popup popup = m_current_popups[i].GetComponent<Popup>();
				if (popup.PopupId == popup_id)
				{
					if (m_cached_popups.ContainsKey(popup_id))
					{
						m_current_popups[i].SetActive(false);
					}
					else
					{
						UnityEngine.Object.Destroy(m_current_popups[i]);
					}
					m_current_popups[i] = null;

					if (on_popup_complete_event != null)
					{
						on_popup_complete_event(popup_id);
					}

					// Pop returns the most recently queued popup, so waiting popups are shown
					// last-in, first-out.
					if (m_popup_stacks[i].Count > 0)
					{
						display_popup(m_popup_location_data[i].location, m_popup_stacks[i].Pop());
					}
				}
			}
				
		}
	}

	#region listeners
	void on_machine_close_listener()
	{
		// Inactive cached instances are destroyed, while active ones are only dropped from the
		// cache; popup_complete_listener destroys those when they finish.
		foreach (KeyValuePair<string, Popup> popup in m_cached_popups)
		{
			var item = popup.Value.gameObject;
			if (item.activeSelf == false)
			{
				GameObject.Destroy(item);
			}
		}

		m_cached_popups.Clear();
	}
	#endregion listeners
}
