// SDK stand-ins (stubs/ThirdParty): own code, not any SDK's.
// Shared helper, stands in for no SDK itself: the way the C# SDKs (Tapjoy, Google billing, Amazon IAP, Google Play
// Games, Leanplum) answer. Their native sides answer asynchronously on the main thread through UnitySendMessage;
// here an answer is queued and run on the main thread at the start of the next frame: a post sends a message through
// AndroidJavaRegistry.send_message (delivered next frame) to a hidden receiver object, which runs the queued answers
// in the order they were posted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ThirdParty
{
	public static class SdkCallbacks
	{
		public const string RECEIVER_OBJECT_NAME = "ThirdPartySdkCallbacks";
		public const string RECEIVER_METHOD_NAME = "run_posted";

		private static readonly Queue<Action> s_posted = new Queue<Action>();
		private static GameObject s_receiver = null;

		/// <summary>Runs the action on the main thread at the start of the next frame, after the answers posted before it.</summary>
		public static void post(Action action)
		{
			if (action == null)
			{
				return;
			}
			lock (s_posted)
			{
				s_posted.Enqueue(action);
			}
			ensure_receiver();
			AndroidJavaRegistry.send_message(RECEIVER_OBJECT_NAME, RECEIVER_METHOD_NAME, string.Empty);
		}

		// Runs the answers queued when the message arrives (answers they post in turn wait for the next frame). A message
		// that finds the queue empty (its answer ran with an earlier one) does nothing.
		internal static void run_posted()
		{
			int count;
			lock (s_posted)
			{
				count = s_posted.Count;
			}
			for (int i = 0; i < count; i++)
			{
				Action action;
				lock (s_posted)
				{
					if (s_posted.Count == 0)
					{
						return;
					}
					action = s_posted.Dequeue();
				}
				action();
			}
		}

		internal static void reset()
		{
			lock (s_posted)
			{
				s_posted.Clear();
			}
			s_receiver = null;
		}

		private static void ensure_receiver()
		{
			if (s_receiver != null)
			{
				return;
			}
			s_receiver = GameObject.Find(RECEIVER_OBJECT_NAME);
			if (s_receiver == null)
			{
				s_receiver = new GameObject(RECEIVER_OBJECT_NAME);
			}
			if (s_receiver.GetComponent<SdkCallbackReceiver>() == null)
			{
				s_receiver.AddComponent<SdkCallbackReceiver>();
			}
			UnityEngine.Object.DontDestroyOnLoad(s_receiver);
		}
	}

	/// <summary>The hidden object's component that receives the queued-answer messages.</summary>
	public class SdkCallbackReceiver : MonoBehaviour
	{
		public void run_posted(string unused)
		{
			SdkCallbacks.run_posted();
		}
	}
}
