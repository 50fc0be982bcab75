// Engine stand-in (not Unity): MonoBehaviour (script base with coroutines and Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_coroutines;

		public bool useGUILayout { get; set; } = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + "null" + "' couldn't be started!");
				return null;
			}
			return Scheduler.start(this, routine, null);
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
			return Scheduler.start(this, routine, methodName);
		}

		[Obsolete("use StartCoroutine")]
		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.stop(this, routine, null, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.stop(this, null, routine, null);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.stop(this, null, null, methodName);
		}

		public void StopAllCoroutines()
		{
			Scheduler.stop_all(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scheduler.cancel_invoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.cancel_invoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Scheduler.is_invoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.is_invoking(this, methodName);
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

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type;
				try
				{
					type = assembly.GetType(className, false);
				}
				catch (Exception)
				{
					type = null;
				}
				if (type != null)
				{
					return CreateInstance(type);
				}
			}
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}

		public void SetDirty()
		{
		}
	}
}
