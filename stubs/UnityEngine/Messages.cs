// Engine stand-in (not Unity): the message machinery. Finds Unity message methods (Awake, Start, Update, ...) by name on
// a component's class and its bases (private/protected/public, most-derived declaration first), caches compiled
// delegates per type, and dispatches SendMessage/BroadcastMessage/Invoke by name. An exception inside a message is
// logged like Unity does (Debug.LogException) and the caller goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class MessageTable
	{
		internal Action<object> Awake;
		internal Func<object, object> Start;
		internal Action<object> Update;
		internal Action<object> LateUpdate;
		internal Action<object> FixedUpdate;
		internal Action<object> OnEnable;
		internal Action<object> OnDisable;
		internal Action<object> OnDestroy;
		internal Action<object> OnApplicationQuit;
		internal MethodInfo OnApplicationPause;
		internal MethodInfo OnApplicationFocus;
		internal MethodInfo OnTriggerEnter;
		internal MethodInfo OnCollisionEnter;
		internal bool has_loop;
	}

	internal static class Messages
	{
		const BindingFlags k_declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Dictionary<Type, MessageTable> s_tables = new Dictionary<Type, MessageTable>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_named = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_named_with_arg = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MessageTable table(Type type)
		{
			MessageTable table;
			if (s_tables.TryGetValue(type, out table))
			{
				return table;
			}
			table = new MessageTable();
			table.Awake = action(find_method(type, "Awake", 0));
			MethodInfo start = find_method(type, "Start", 0);
			table.Start = func(start);
			table.Update = action(find_method(type, "Update", 0));
			table.LateUpdate = action(find_method(type, "LateUpdate", 0));
			table.FixedUpdate = action(find_method(type, "FixedUpdate", 0));
			table.OnEnable = action(find_method(type, "OnEnable", 0));
			table.OnDisable = action(find_method(type, "OnDisable", 0));
			table.OnDestroy = action(find_method(type, "OnDestroy", 0));
			table.OnApplicationQuit = action(find_method(type, "OnApplicationQuit", 0));
			table.OnApplicationPause = find_method(type, "OnApplicationPause", 1);
			table.OnApplicationFocus = find_method(type, "OnApplicationFocus", 1);
			table.OnTriggerEnter = find_method(type, "OnTriggerEnter", 1);
			table.OnCollisionEnter = find_method(type, "OnCollisionEnter", 1);
			table.has_loop = table.Start != null || table.Update != null || table.LateUpdate != null || table.FixedUpdate != null;
			s_tables[type] = table;
			return table;
		}

		/// <summary>The most-derived instance method called `name` on the type or its bases (below UnityEngine.Object).
		/// Among overloads at one level, the one with preferred_params parameters wins, then 0, then 1.</summary>
		internal static MethodInfo find_method(Type type, string name, int preferred_params)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo best = null;
				int best_rank = int.MaxValue;
				MethodInfo[] methods = t.GetMethods(k_declared);
				for (int i = 0; i < methods.Length; i++)
				{
					MethodInfo m = methods[i];
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					int count = m.GetParameters().Length;
					int rank = count == preferred_params ? 0 : count == 0 ? 1 : count == 1 ? 2 : 3;
					if (rank < best_rank)
					{
						best = m;
						best_rank = rank;
					}
				}
				if (best != null && best_rank < 3)
				{
					return best;
				}
			}
			return null;
		}

		static Action<object> action(MethodInfo method)
		{
			if (method == null)
			{
				return null;
			}
			if (method.GetParameters().Length != 0)
			{
				return null;
			}
			try
			{
				ParameterExpression p = Expression.Parameter(typeof(object), "target");
				Expression call = Expression.Call(Expression.Convert(p, method.DeclaringType), method);
				return Expression.Lambda<Action<object>>(call, p).Compile();
			}
			catch (Exception)
			{
				return (target) => invoke_unwrapped(method, target, null);
			}
		}

		static Func<object, object> func(MethodInfo method)
		{
			if (method == null || method.GetParameters().Length != 0)
			{
				return null;
			}
			try
			{
				ParameterExpression p = Expression.Parameter(typeof(object), "target");
				Expression call = Expression.Call(Expression.Convert(p, method.DeclaringType), method);
				if (method.ReturnType == typeof(void))
				{
					call = Expression.Block(call, Expression.Constant(null, typeof(object)));
				}
				else
				{
					call = Expression.Convert(call, typeof(object));
				}
				return Expression.Lambda<Func<object, object>>(call, p).Compile();
			}
			catch (Exception)
			{
				return (target) => invoke_unwrapped(method, target, null);
			}
		}

		static object invoke_unwrapped(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				return null;
			}
		}

		// ---- safe invocation (exceptions are logged, as Unity does) ----

		internal static void call(Action<object> message, Object target)
		{
			try
			{
				message(target);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
			}
		}

		internal static object call(Func<object, object> message, Object target)
		{
			try
			{
				return message(target);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
		}

		/// <summary>Invokes a method found by reflection with 0 or 1 arguments; exceptions logged. Returns false if it could not be called.</summary>
		internal static bool call(MethodInfo method, Object target, object arg, out object result)
		{
			result = null;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args;
			if (parameters.Length == 0)
			{
				args = null;
			}
			else if (parameters.Length == 1)
			{
				Type parameter_type = parameters[0].ParameterType;
				if (arg == null)
				{
					arg = parameter_type.IsValueType ? System.Activator.CreateInstance(parameter_type) : null;
				}
				else if (!parameter_type.IsInstanceOfType(arg))
				{
					try
					{
						arg = Convert.ChangeType(arg, parameter_type, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						Debug.LogError("Failed to call function " + method.Name + " of class " + target.GetType().Name + ": the argument (" + arg.GetType().Name + ") does not match the parameter (" + parameter_type.Name + ")");
						return false;
					}
				}
				args = new object[] { arg };
			}
			else
			{
				Debug.LogError("Failed to call function " + method.Name + " of class " + target.GetType().Name + ": it takes " + parameters.Length + " parameters");
				return false;
			}
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
			}
			return true;
		}

		// ---- by name ----

		internal static MethodInfo named(Type type, string name, bool with_arg)
		{
			Dictionary<Type, Dictionary<string, MethodInfo>> cache = with_arg ? s_named_with_arg : s_named;
			Dictionary<string, MethodInfo> methods;
			if (!cache.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				cache[type] = methods;
			}
			MethodInfo method;
			if (!methods.TryGetValue(name, out method))
			{
				method = find_method(type, name, with_arg ? 1 : 0);
				methods[name] = method;
			}
			return method;
		}

		/// <summary>Calls a method by name on one component (Invoke, StartCoroutine(string)). False if there is no such method.</summary>
		internal static bool call_by_name(Component target, string name, object arg, bool with_arg, out object result)
		{
			result = null;
			if (name == null)
			{
				return false;
			}
			MethodInfo method = named(target.GetType(), name, with_arg);
			if (method == null)
			{
				return false;
			}
			return call(method, target, arg, out result);
		}

		static int send_to_components(GameObject go, string name, object value, bool with_arg)
		{
			int receivers = 0;
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (component.m_destroyed || component is Transform)
				{
					continue;
				}
				MethodInfo method = named(component.GetType(), name, with_arg);
				if (method == null)
				{
					continue;
				}
				receivers++;
				object ignored;
				call(method, component, value, out ignored);
			}
			return receivers;
		}

		internal static void send(GameObject go, string name, object value, bool with_arg, SendMessageOptions options)
		{
			int receivers = 0;
			if (!go.m_destroyed && go.m_active_h && go.m_in_scene)
			{
				receivers = send_to_components(go, name, value, with_arg);
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static void broadcast(GameObject go, string name, object value, bool with_arg, SendMessageOptions options)
		{
			int receivers = broadcast_rec(go, name, value, with_arg);
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
			}
		}

		static int broadcast_rec(GameObject go, string name, object value, bool with_arg)
		{
			if (go.m_destroyed || !go.m_active_h || !go.m_in_scene)
			{
				return 0;
			}
			int receivers = send_to_components(go, name, value, with_arg);
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				receivers += broadcast_rec(children[i].m_game_object, name, value, with_arg);
			}
			return receivers;
		}

		/// <summary>Sends a message found in the table (OnTriggerEnter...) with one argument to every component of an object,
		/// disabled behaviours included (as Unity does for physics messages).</summary>
		internal static void send_physics(GameObject go, Func<MessageTable, MethodInfo> pick, object arg)
		{
			if (!Object.alive(go) || !go.m_active_h || !go.m_in_scene)
			{
				return;
			}
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Component component = components[i];
				if (component.m_destroyed || !component.m_awoken)
				{
					continue;
				}
				MethodInfo method = pick(table(component.GetType()));
				if (method != null)
				{
					object ignored;
					call(method, component, arg, out ignored);
				}
			}
		}
	}
}
