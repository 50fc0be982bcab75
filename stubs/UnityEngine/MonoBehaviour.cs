// Engine stand-in (not Unity): MonoBehaviour (script base with coroutines and Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_coroutines;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + "null" + "' couldn't be started!");
				return null;
			}
			return Scheduler.start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!Messages.call_by_name(this, methodName, value, value != null, out result))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				return null;
			}
			return Scheduler.start(this, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.stop_all(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.invoke(this, methodName, time, -1f);
		}
	}

	public class ScriptableObject : Object
	{
		internal bool m_enabled_sent;

		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is not a ScriptableObject.");
				return null;
			}
			ScriptableObject instance = (ScriptableObject)System.Activator.CreateInstance(type, true);
			instance.m_name = "";
			Engine.start_scriptable_object(instance);
			return instance;
		}
	}
}
