// Engine stand-in (not Unity): Component (anything attached to a GameObject) and Behaviour (a component that can be
// enabled/disabled, with OnEnable/OnDisable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_game_object;
		internal bool m_awoken;
		internal bool m_on;
		internal bool m_started;
		internal bool m_start_queued;
		internal bool m_in_loop_list;
		internal MessageTable m_table;

		/// <summary>
		/// Unity throws a MissingReferenceException when gameObject is read on a destroyed
		/// component; this getter checks nothing and returns whatever m_game_object holds.
		/// </summary>
		public GameObject gameObject
		{
			get { return m_game_object; }
		}

		public Transform transform
		{
			get { return (object)m_game_object == null ? null : m_game_object.m_transform; }
		}

		public string tag
		{
			get { return m_game_object.tag; }
			set { m_game_object.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_game_object.CompareTag(tag);
		}

		/// <summary>Internal: whether the component wants to be on (Behaviour: its enabled flag).</summary>
		internal virtual bool enabled_flag
		{
			get { return true; }
		}

		public Component GetComponent(Type type)
		{
			return m_game_object.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_game_object.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_game_object.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_game_object.GetComponentInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_game_object.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_game_object.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_game_object.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_game_object.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_game_object.SendMessage(methodName, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				Engine.on_enabled_changed(this);
			}
		}

		internal override bool enabled_flag
		{
			get { return m_enabled; }
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
