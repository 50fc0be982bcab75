// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not Leanplum's.
// Stands in for the Leanplum Unity SDK (namespace LeanplumSDK: Leanplum, Var, Var<T>, LeanplumAndroid,
// LeanplumFactory, SocketUtilsFactory, SocketUtils). There is no Leanplum server here: Start succeeds with no
// variable changes, so every variable keeps the default value the game defines it with. The callbacks run as after
// such a start, on the main thread at the start of the frame after Start (ThirdParty.SdkCallbacks): each defined
// variable's ValueChanged, then VariablesChanged, VariablesChangedAndNoDownloadsPending and Started(true). As in the
// SDK, a handler added after that runs at once (Started with true, the others with no arguments). App ids, states,
// user ids, attributes and tracked purchases are accepted and go nowhere.
using System;
using System.Collections.Generic;
using ThirdParty;

namespace LeanplumSDK
{
	public static class Leanplum
	{
		public delegate void StartHandler(bool success);
		public delegate void VariablesChangedHandler();
		public delegate void VariablesChangedAndNoDownloadsPendingHandler();

		private static StartHandler s_started;
		private static VariablesChangedHandler s_variables_changed;
		private static VariablesChangedAndNoDownloadsPendingHandler s_variables_changed_no_downloads;

		private static bool s_start_called = false;
		private static bool s_has_started = false;

		public static event StartHandler Started
		{
			add
			{
				s_started += value;
				if (s_has_started)
				{
					value(true);
				}
			}
			remove { s_started -= value; }
		}

		public static event VariablesChangedHandler VariablesChanged
		{
			add
			{
				s_variables_changed += value;
				if (s_has_started)
				{
					value();
				}
			}
			remove { s_variables_changed -= value; }
		}

		public static event VariablesChangedAndNoDownloadsPendingHandler VariablesChangedAndNoDownloadsPending
		{
			add
			{
				s_variables_changed_no_downloads += value;
				if (s_has_started)
				{
					value();
				}
			}
			remove { s_variables_changed_no_downloads -= value; }
		}

		/// <summary>True once the start's answer has come (the variables are final from then on).</summary>
		public static bool HasStarted
		{
			get { return s_has_started; }
		}

		public static void SetAppIdForDevelopmentMode(string app_id, string access_key)
		{
		}

		public static void SetAppIdForProductionMode(string app_id, string access_key)
		{
		}

		public static void SetAppVersion(string version)
		{
		}

		public static void SetDeviceId(string device_id)
		{
		}

		public static void SetNetworkTimeout(int seconds, int download_seconds)
		{
		}

		public static void Start(IDictionary<string, object> attributes)
		{
			Start(null, attributes);
		}

		public static void Start(string user_id, IDictionary<string, object> attributes)
		{
			if (s_start_called)
			{
				return;
			}
			s_start_called = true;
			SdkCallbacks.post(on_start_answered);
		}

		public static void ForceContentUpdate()
		{
			// nothing can change: the variables stay as they are
		}

		public static void SetUserId(string user_id)
		{
		}

		public static void SetUserAttributes(IDictionary<string, object> attributes)
		{
		}

		public static void AdvanceTo(string state)
		{
			AdvanceTo(state, null, null);
		}

		public static void AdvanceTo(string state, string info)
		{
			AdvanceTo(state, info, null);
		}

		public static void AdvanceTo(string state, IDictionary<string, object> parameters)
		{
			AdvanceTo(state, null, parameters);
		}

		public static void AdvanceTo(string state, string info, IDictionary<string, object> parameters)
		{
		}

		public static void PauseState()
		{
		}

		public static void ResumeState()
		{
		}

		public static void TrackGooglePlayPurchase(string item, long price_micros, string currency_code, string purchase_data, string data_signature, IDictionary<string, object> parameters)
		{
		}

		internal static void reset()
		{
			s_started = null;
			s_variables_changed = null;
			s_variables_changed_no_downloads = null;
			s_start_called = false;
			s_has_started = false;
			Var.reset();
			LeanplumFactory.SDK = null;
			SocketUtilsFactory.Utils = null;
		}

		private static void on_start_answered()
		{
			s_has_started = true;
			foreach (Var variable in Var.get_all())
			{
				variable.raise_value_changed();
			}
			if (s_variables_changed != null)
			{
				s_variables_changed();
			}
			if (s_variables_changed_no_downloads != null)
			{
				s_variables_changed_no_downloads();
			}
			if (s_started != null)
			{
				s_started(true);
			}
		}
	}

	/// <summary>A Leanplum variable: its value is the one the server sends, here always the default it was defined with.</summary>
	public abstract class Var
	{
		public delegate void VariableCallback();

		private static readonly Dictionary<string, Var> s_defined = new Dictionary<string, Var>();

		private VariableCallback m_value_changed;

		protected Var()
		{
		}

		/// <summary>Runs when the variable's value is known or changes; added after the start, it runs at once.</summary>
		public event VariableCallback ValueChanged
		{
			add
			{
				m_value_changed += value;
				if (Leanplum.HasStarted)
				{
					value();
				}
			}
			remove { m_value_changed -= value; }
		}

		/// <summary>Defines a variable (defining a name again gives the variable already defined under it).</summary>
		public static Var<T> Define<T>(string name, T default_value)
		{
			lock (s_defined)
			{
				Var existing;
				if (s_defined.TryGetValue(name, out existing))
				{
					Var<T> typed = existing as Var<T>;
					if (typed == null)
					{
						throw new InvalidOperationException("Leanplum variable " + name + " is already defined with another type");
					}
					return typed;
				}
				Var<T> variable = new Var<T>(default_value);
				s_defined[name] = variable;
				return variable;
			}
		}

		internal static void reset()
		{
			lock (s_defined)
			{
				s_defined.Clear();
			}
		}

		internal static List<Var> get_all()
		{
			lock (s_defined)
			{
				return new List<Var>(s_defined.Values);
			}
		}

		internal void raise_value_changed()
		{
			if (m_value_changed != null)
			{
				m_value_changed();
			}
		}
	}

	public class Var<T> : Var
	{
		internal Var(T default_value)
		{
			DefaultValue = default_value;
		}

		public T DefaultValue { get; private set; }

		/// <summary>No server sends another value: the default.</summary>
		public T Value
		{
			get { return DefaultValue; }
		}
	}

	/// <summary>The SDK object the static Leanplum calls go through on a platform.</summary>
	public abstract class LeanplumSDKObject
	{
	}

	/// <summary>The Android SDK object (the work is done by Leanplum itself here).</summary>
	public class LeanplumAndroid : LeanplumSDKObject
	{
	}

	public static class LeanplumFactory
	{
		public static LeanplumSDKObject SDK { get; set; }
	}

	/// <summary>The development-mode socket helper; there is no Leanplum server to open a socket to.</summary>
	public class SocketUtils
	{
	}

	public static class SocketUtilsFactory
	{
		public static SocketUtils Utils { get; set; }
	}
}
