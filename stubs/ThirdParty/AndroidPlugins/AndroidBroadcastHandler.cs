// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper AndroidBroadcastHandler.cs, not from
// the plugin.
// Stands in for the Java class com.dalratec.AndroidBroadcastHandler, the game's bridge to Android broadcast intents
// within the app: add_intent_receiver registers a game object and method for an intent action; broadcast_intent
// hands the JSON data to each receiver of that action through UnitySendMessage (delivered next frame), dropping a
// single-use receiver once it has received. No other app is here to send or receive broadcasts.
using System.Collections.Generic;
using UnityEngine;

namespace com.dalratec
{
	public class AndroidBroadcastHandler
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.AndroidBroadcastHandler";

		private class Receiver
		{
			public string action;
			public string game_object;
			public string method;
			public bool single_use;
		}

		private static readonly AndroidBroadcastHandler s_instance = new AndroidBroadcastHandler();

		private readonly List<Receiver> m_receivers = new List<Receiver>();

		public AndroidBroadcastHandler()
		{
		}

		public static AndroidBroadcastHandler instance()
		{
			return s_instance;
		}

		internal static void reset()
		{
			lock (s_instance.m_receivers)
			{
				s_instance.m_receivers.Clear();
			}
		}

		public void add_intent_receiver(string intent_action, string target_game_object, string target_method, bool single_use)
		{
			Receiver receiver = new Receiver();
			receiver.action = intent_action;
			receiver.game_object = target_game_object;
			receiver.method = target_method;
			receiver.single_use = single_use;
			lock (m_receivers)
			{
				m_receivers.Add(receiver);
			}
		}

		public void broadcast_intent(string intent_action, string json_data)
		{
			List<Receiver> reached = new List<Receiver>();
			lock (m_receivers)
			{
				foreach (Receiver receiver in m_receivers)
				{
					if (receiver.action == intent_action)
					{
						reached.Add(receiver);
					}
				}
				m_receivers.RemoveAll(r => r.single_use && reached.Contains(r));
			}
			foreach (Receiver receiver in reached)
			{
				AndroidJavaRegistry.send_message(receiver.game_object, receiver.method, json_data);
			}
		}
	}
}
