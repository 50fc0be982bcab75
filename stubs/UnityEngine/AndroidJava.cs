// Engine stand-in (not Unity): the Android Java bridge. There is no Java here: a Java class name reaches a C# stand-in
// type registered with AndroidJavaRegistry.register(java_class_name, type). new AndroidJavaObject(name, args) constructs
// an instance (a constructor with as many parameters); CallStatic[<T>](method, args) calls a public static method with
// the Java method's exact name and as many parameters; Call[<T>] a public instance method. A result that is not
// primitive/string/void comes back wrapped in an AndroidJavaObject when T is AndroidJavaObject; AndroidJavaObject
// arguments are unwrapped to their instance. An unregistered class or a missing method gives default(T), no exception
// (an exception thrown by the stand-in itself goes to the caller).
// AndroidJavaRegistry.send_message(object, method, message) is Java's UnitySendMessage: queued and delivered at the
// start of the next frame through GameObject.Find(object)?.SendMessage(method, message).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidJavaRegistry
	{
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>(StringComparer.Ordinal);
		static readonly List<string[]> s_messages = new List<string[]>();
		static readonly object s_lock = new object();

		/// <summary>Host-facing: a C# type that stands in for a Java class.</summary>
		public static void register(string java_class_name, Type stand_in_type)
		{
			lock (s_lock)
			{
				if (stand_in_type == null)
				{
					s_types.Remove(java_class_name);
				}
				else
				{
					s_types[java_class_name] = stand_in_type;
				}
			}
		}

		/// <summary>Host-facing: Java's UnitySendMessage, delivered at the start of the next frame (thread-safe).</summary>
		public static void send_message(string game_object_name, string method_name, string message)
		{
			lock (s_lock)
			{
				s_messages.Add(new string[] { game_object_name, method_name, message ?? "" });
			}
		}

		internal static Type type_of(string java_class_name)
		{
			lock (s_lock)
			{
				Type type;
				return java_class_name != null && s_types.TryGetValue(java_class_name, out type) ? type : null;
			}
		}

		internal static void deliver_messages()
		{
			string[][] messages;
			lock (s_lock)
			{
				if (s_messages.Count == 0)
				{
					return;
				}
				messages = s_messages.ToArray();
				s_messages.Clear();
			}
			foreach (string[] message in messages)
			{
				GameObject target = GameObject.Find(message[0]);
				if ((object)target != null)
				{
					target.SendMessage(message[1], message[2]);
				}
				else
				{
					Debug.LogWarning("SendMessage: object " + message[0] + " not found!");
				}
			}
		}

		internal static void reset(bool clear_registrations)
		{
			lock (s_lock)
			{
				s_messages.Clear();
				if (clear_registrations)
				{
					s_types.Clear();
				}
			}
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly Type m_type;
		internal object m_instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_type = AndroidJavaRegistry.type_of(className);
			if (m_type != null && !(this is AndroidJavaClass))
			{
				m_instance = construct(m_type, args ?? new object[0]);
			}
		}

		internal AndroidJavaObject(Type type, object instance)
		{
			m_type = type;
			m_instance = instance;
		}

		public void Dispose()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			if (m_instance != null)
			{
				call(m_type, m_instance, methodName, args, typeof(void));
			}
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (m_instance == null)
			{
				return default(ReturnType);
			}
			return convert<ReturnType>(call(m_type, m_instance, methodName, args, typeof(ReturnType)));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (m_type != null)
			{
				call(m_type, null, methodName, args, typeof(void));
			}
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (m_type == null)
			{
				return default(ReturnType);
			}
			return convert<ReturnType>(call(m_type, null, methodName, args, typeof(ReturnType)));
		}

		// ---- reflection ----

		static object unwrap(object arg)
		{
			AndroidJavaObject java = arg as AndroidJavaObject;
			if (java != null)
			{
				return java.m_instance;
			}
			return arg;
		}

		static bool try_convert(object arg, Type target, out object result)
		{
			result = arg;
			if (arg == null)
			{
				if (target.IsValueType)
				{
					return false;
				}
				return true;
			}
			if (target.IsInstanceOfType(arg))
			{
				return true;
			}
			if (target == typeof(AndroidJavaObject))
			{
				result = wrap(arg);
				return true;
			}
			if (arg is IConvertible && (target.IsPrimitive || target == typeof(string) || target == typeof(decimal) || target.IsEnum))
			{
				try
				{
					result = target.IsEnum ? Enum.ToObject(target, arg) : Convert.ChangeType(arg, target, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		static object[] prepare(ParameterInfo[] parameters, object[] args)
		{
			object[] prepared = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object converted;
				if (args[i] is AndroidJavaObject && parameters[i].ParameterType.IsInstanceOfType(args[i]))
				{
					converted = args[i];
				}
				else if (!try_convert(unwrap(args[i]), parameters[i].ParameterType, out converted))
				{
					return null;
				}
				prepared[i] = converted;
			}
			return prepared;
		}

		static object construct(Type type, object[] args)
		{
			foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = ctor.GetParameters();
				if (parameters.Length != args.Length)
				{
					continue;
				}
				object[] prepared = prepare(parameters, args);
				if (prepared == null)
				{
					continue;
				}
				return invoke(() => ctor.Invoke(prepared));
			}
			return null;
		}

		static object call(Type type, object instance, string method_name, object[] args, Type return_type)
		{
			if (args == null)
			{
				args = new object[0];
			}
			BindingFlags flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo method in type.GetMethods(flags))
			{
				if (method.Name != method_name || method.IsGenericMethodDefinition)
				{
					continue;
				}
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != args.Length)
				{
					continue;
				}
				object[] prepared = prepare(parameters, args);
				if (prepared == null)
				{
					continue;
				}
				return invoke(() => method.Invoke(instance, prepared));
			}
			return null;
		}

		static object invoke(Func<object> action)
		{
			try
			{
				return action();
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				return null;
			}
		}

		static AndroidJavaObject wrap(object value)
		{
			if (value == null)
			{
				return null;
			}
			AndroidJavaObject java = value as AndroidJavaObject;
			if (java != null)
			{
				return java;
			}
			return new AndroidJavaObject(value.GetType(), value);
		}

		static T convert<T>(object value)
		{
			if (value == null)
			{
				return default(T);
			}
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)wrap(value);
			}
			if (value is T)
			{
				return (T)value;
			}
			object converted;
			if (try_convert(value, typeof(T), out converted) && converted is T)
			{
				return (T)converted;
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
