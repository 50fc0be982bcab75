// Engine stand-in (not Unity): coroutines and Invoke. YieldInstruction and its kinds (WaitForSeconds on scaled time,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, CustomYieldInstruction),
// Coroutine handles, nested IEnumerators and Coroutines (the outer waits for the inner to finish), and the scheduler
// that the player loop drives. A coroutine stops when its MonoBehaviour is destroyed or its GameObject deactivated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			None,
			NextFrame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Custom,
			Inner,
			Async,
		}

		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_wait_frame;
		internal int m_wait_stamp;
		internal float m_wait_until;
		internal CustomYieldInstruction m_custom;
		internal AsyncOperation m_async;
		internal Coroutine m_inner;
		internal List<Coroutine> m_waiters;

		internal Coroutine()
		{
		}
	}

	internal static class Scheduler
	{
		internal static readonly List<Coroutine> s_running = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		internal static int s_stamp;

		sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
			internal float repeat;
			internal bool cancelled;
		}

		internal static void reset()
		{
			s_running.Clear();
			s_invokes.Clear();
			s_stamp = 0;
		}

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine)
		{
			GameObject go = owner.m_game_object;
			if (owner.m_destroyed || (object)go == null || !go.m_in_scene || !go.m_active_h)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + ((object)go == null ? "" : go.m_name) + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine.m_routine = routine;
			coroutine.m_owner = owner;
			if (owner.m_coroutines == null)
			{
				owner.m_coroutines = new List<Coroutine>();
			}
			owner.m_coroutines.Add(coroutine);
			s_running.Add(coroutine);
			step(coroutine);
			return coroutine;
		}

		/// <summary>Runs the coroutine until its next real wait (or its end).</summary>
		static void step(Coroutine c)
		{
			while (true)
			{
				if (c.m_done)
				{
					return;
				}
				c.m_wait = Coroutine.Wait.None;
				bool more;
				try
				{
					more = c.m_routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_owner);
					more = false;
				}
				if (c.m_done)
				{
					return;
				}
				if (!more)
				{
					finish(c);
					return;
				}
				if (!wait_on(c, c.m_routine.Current))
				{
					return;
				}
			}
		}

		/// <summary>Sets what the coroutine waits for. True if it can go on at once.</summary>
		static bool wait_on(Coroutine c, object current)
		{
			c.m_wait_frame = Time.frameCount;
			c.m_wait_stamp = s_stamp;
			if (current == null)
			{
				c.m_wait = Coroutine.Wait.NextFrame;
				return false;
			}
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null)
			{
				c.m_wait = Coroutine.Wait.Seconds;
				c.m_wait_until = Time.time + seconds.m_Seconds;
				return false;
			}
			if (current is WaitForEndOfFrame)
			{
				c.m_wait = Coroutine.Wait.EndOfFrame;
				return false;
			}
			if (current is WaitForFixedUpdate)
			{
				c.m_wait = Coroutine.Wait.FixedUpdate;
				return false;
			}
			CustomYieldInstruction custom = current as CustomYieldInstruction;
			if (custom != null)
			{
				if (!keeps_waiting(c, custom))
				{
					return true;
				}
				c.m_wait = Coroutine.Wait.Custom;
				c.m_custom = custom;
				return false;
			}
			Coroutine inner = current as Coroutine;
			if (inner != null)
			{
				return wait_for_inner(c, inner);
			}
			AsyncOperation async = current as AsyncOperation;
			if (async != null)
			{
				if (async.isDone)
				{
					return true;
				}
				c.m_wait = Coroutine.Wait.Async;
				c.m_async = async;
				return false;
			}
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				Coroutine started = start(c.m_owner, nested);
				if (started == null)
				{
					return true;
				}
				return wait_for_inner(c, started);
			}
			c.m_wait = Coroutine.Wait.NextFrame;
			return false;
		}

		static bool keeps_waiting(Coroutine c, CustomYieldInstruction custom)
		{
			try
			{
				return custom.keepWaiting;
			}
			catch (Exception e)
			{
				Debug.LogException(e, c.m_owner);
				stop_one(c);
				return true;
			}
		}

		static bool wait_for_inner(Coroutine c, Coroutine inner)
		{
			if (inner.m_done)
			{
				return true;
			}
			c.m_wait = Coroutine.Wait.Inner;
			c.m_inner = inner;
			if (inner.m_waiters == null)
			{
				inner.m_waiters = new List<Coroutine>();
			}
			inner.m_waiters.Add(c);
			return false;
		}

		static void finish(Coroutine c)
		{
			c.m_done = true;
			c.m_wait = Coroutine.Wait.None;
			if (c.m_owner.m_coroutines != null)
			{
				c.m_owner.m_coroutines.Remove(c);
			}
			List<Coroutine> waiters = c.m_waiters;
			if (waiters == null)
			{
				return;
			}
			c.m_waiters = null;
			for (int i = 0; i < waiters.Count; i++)
			{
				Coroutine waiter = waiters[i];
				if (!waiter.m_done && waiter.m_wait == Coroutine.Wait.Inner && ReferenceEquals(waiter.m_inner, c))
				{
					waiter.m_inner = null;
					step(waiter);
				}
			}
		}

		static void stop_one(Coroutine c)
		{
			c.m_done = true;
			c.m_wait = Coroutine.Wait.None;
			c.m_inner = null;
			c.m_custom = null;
			c.m_async = null;
		}

		internal static void stop_all(MonoBehaviour owner)
		{
			List<Coroutine> list = owner.m_coroutines;
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				stop_one(list[i]);
			}
			list.Clear();
		}

		static bool owner_ok(Coroutine c)
		{
			MonoBehaviour owner = c.m_owner;
			if (owner.m_destroyed || !owner.m_game_object.m_active_h || !owner.m_game_object.m_in_scene)
			{
				stop_one(c);
				if (owner.m_coroutines != null)
				{
					owner.m_coroutines.Remove(c);
				}
				return false;
			}
			return true;
		}

		/// <summary>After each fixed step: resumes the coroutines that wait for it.</summary>
		internal static void run_fixed()
		{
			int stamp = ++s_stamp;
			int count = s_running.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_running[i];
				if (!c.m_done && c.m_wait == Coroutine.Wait.FixedUpdate && c.m_wait_stamp < stamp && owner_ok(c))
				{
					step(c);
				}
			}
		}

		/// <summary>After Update: yield null, WaitForSeconds, custom waits, async operations; then due Invokes.</summary>
		internal static void run_after_update()
		{
			int frame = Time.frameCount;
			float now = Time.time;
			++s_stamp;
			int count = s_running.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_running[i];
				if (c.m_done || c.m_wait_frame >= frame)
				{
					continue;
				}
				switch (c.m_wait)
				{
					case Coroutine.Wait.NextFrame:
						if (owner_ok(c))
						{
							step(c);
						}
						break;
					case Coroutine.Wait.Seconds:
						if (now >= c.m_wait_until && owner_ok(c))
						{
							step(c);
						}
						break;
					case Coroutine.Wait.Custom:
						if (owner_ok(c) && !keeps_waiting(c, c.m_custom) && !c.m_done)
						{
							c.m_custom = null;
							step(c);
						}
						break;
					case Coroutine.Wait.Async:
						if (c.m_async.isDone && owner_ok(c))
						{
							c.m_async = null;
							step(c);
						}
						break;
				}
			}
			run_invokes(now);
		}

		/// <summary>After LateUpdate: WaitForEndOfFrame.</summary>
		internal static void run_end_of_frame()
		{
			// Unity resumes WaitForEndOfFrame only after every camera and the GUI have rendered
			// the frame. Nothing is rendered here, so these coroutines resume straight after
			// LateUpdate, before the frame's destroys and scene loads.
			int stamp = ++s_stamp;
			int count = s_running.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_running[i];
				if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame && c.m_wait_stamp < stamp && owner_ok(c))
				{
					step(c);
				}
			}
		}

		/// <summary>End of frame: drops finished coroutines and cancelled invokes.</summary>
		internal static void compact()
		{
			s_running.RemoveAll(c => c.m_done);
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Invoke ----

		internal static void invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			InvokeEntry entry = new InvokeEntry();
			entry.owner = owner;
			entry.method = method;
			entry.due = Time.time + (time < 0f ? 0f : time);
			entry.repeat = repeat;
			s_invokes.Add(entry);
		}

		static void run_invokes(float now)
		{
			int count = s_invokes.Count;
			for (int i = 0; i < count; i++)
			{
				InvokeEntry entry = s_invokes[i];
				if (entry.cancelled || now < entry.due)
				{
					continue;
				}
				MonoBehaviour owner = entry.owner;
				if (owner.m_destroyed)
				{
					entry.cancelled = true;
					continue;
				}
				if (entry.repeat > 0f)
				{
					entry.due += entry.repeat;
					if (entry.due <= now)
					{
						entry.due = now + entry.repeat;
					}
				}
				else
				{
					entry.cancelled = true;
				}
				object ignored;
				if (!Messages.call_by_name(owner, entry.method, null, false, out ignored))
				{
					Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + entry.method + " couldn't be called.");
				}
			}
		}

		internal static void cancel_invoke(MonoBehaviour owner, string method)
		{
			for (int i = 0; i < s_invokes.Count; i++)
			{
				InvokeEntry entry = s_invokes[i];
				if (ReferenceEquals(entry.owner, owner) && (method == null || entry.method == method))
				{
					entry.cancelled = true;
				}
			}
		}
	}
}
