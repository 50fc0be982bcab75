/*
 * Pools instances of one prefab: inactive ones wait on a stack of free objects, and handed-out
 * ones sit in a used list. initialize must run first, because it creates both containers and fills
 * the stack. Requests then pop from the stack, or instantiate more when it is empty. Recycling
 * deactivates an object and pushes it back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameObjectPool
{
	private const string UNITY_INSTANTIATED_PREFAB_SUFFIX = "(Clone)";
	private const int MINIMUM_POOLED_OBJECTS = 1;

	private Stack<GameObject> m_free_objects = null;
	private List<GameObject> m_used_objects = null;
	private GameObject m_object_prefab = null;

	public event Action<GameObject> reset_object_event = null;


	// INITIALIZATION
	public void initialize(int initial_count, GameObject object_prefab)
	{
		// A count of zero or less still yields one pooled object; for example, -3 becomes 1.
		initial_count = Math.Max(MINIMUM_POOLED_OBJECTS, initial_count);
		if (m_free_objects == null)
			m_free_objects = new Stack<GameObject>(initial_count);
		else
		{
			// Re-initializing destroys every object the pool held, free or in use, before it
			// switches to the new prefab.
			while (m_free_objects.Count > 0)
				GameObject.Destroy(m_free_objects.Pop());
		}

		if (m_used_objects == null)
			m_used_objects = new List<GameObject>(initial_count);
		else
		{
			for (int i = 0; i < m_used_objects.Count; i++)
				GameObject.Destroy(m_used_objects[i]);

			m_used_objects.Clear();
			m_used_objects.Capacity = initial_count;
		}

		m_object_prefab = object_prefab;

		// create our initial objects
		for (int i = 0; i < initial_count; i++)
		{
			GameObject pooled_game_object = create_pooled_object();
			add_to_free_container(pooled_game_object);
		}
	}


	// EXTERNAL INTERFACE
	public GameObject request_active_object()
	{
		return retrieve_object(true);
	}

	public GameObject request_inactive_object()
	{
		return retrieve_object(false);
	}

	private GameObject retrieve_object(bool is_active)
	{
		GameObject retrieved_object = null;
		if (m_free_objects.Count > 0)
			retrieved_object = m_free_objects.Pop();
		else
			retrieved_object = create_pooled_object();

		if (retrieved_object != null)
		{
			// Subscribers reset the object's state before it is activated and handed out.
			if (reset_object_event != null)
				reset_object_event(retrieved_object);

			m_used_objects.Add(retrieved_object);
			retrieved_object.SetActive(is_active);
		}

		return retrieved_object;
	}

	public void recycle_object(GameObject game_object)
	{
		if (game_object == null)
			return;

		// Objects the pool did not hand out are ignored, and the search runs from the end of the
		// list.
		for (int i = m_used_objects.Count - 1; i >= 0; i--)
		{
			if (m_used_objects[i] == game_object)
			{
				m_used_objects.RemoveAt(i);
				add_to_free_container(game_object);
				return;
			}
		}
	}

	public void recycle_all_objects()
	{
		// Every handed-out object is deactivated and put back on the free stack in one pass, and
		// the used list is then emptied.
		for (int i = 0, cached_count = m_used_objects.Count; i < cached_count; i++)
			add_to_free_container(m_used_objects[i]);

		m_used_objects.Clear();
	}


	// IMPLEMENTATION
	private GameObject create_pooled_object()
	{
		// With no prefab set, requests return null and nothing is added to the used list.
		if (m_object_prefab == null)
			return null;

		GameObject new_pooled_object = GameObject.Instantiate(m_object_prefab) as GameObject;
		if (new_pooled_object == null)
			return null;

		return new_pooled_object;
	}

	private void add_to_free_container(GameObject game_object)
	{
		if (game_object != null)
		{
			game_object.SetActive(false);
			m_free_objects.Push(game_object);
		}
	}
}
