// Engine stand-in (not Unity): the player loop and its host-facing driver. Unity itself is not here; the host program
// plays its part through this class (snake_case members are this stand-in's own API, not Unity's).
//
// ============================ HOST-FACING API ============================
// Driver (UnityEngine.Engine):
//   static void init(string data_folder, bool development_build, int random_seed = 1)
//       creates the folder if needed; Application.persistentDataPath = its full path; Debug.isDebugBuild =
//       development_build; PlayerPrefs loaded from data_folder/PlayerPrefs.txt; Random.InitState(random_seed).
//   static void run_frame()                   one frame of 1/60 s unscaled time (scaled by Time.timeScale):
//       input of the frame, queued UnitySendMessage calls, Start, FixedUpdate x N (+WaitForFixedUpdate),
//       Update, coroutines (null/WaitForSeconds/WaitUntil/...) and Invoke, LateUpdate, WaitForEndOfFrame,
//       destroys, scene loads.
//   static int run_frames(int count)          runs frames; stops early when QuitRequested; returns frames run.
//   static int run_seconds(float game_seconds)  runs round(game_seconds * 60) frames (unscaled seconds, so a paused
//       game (timeScale 0) still advances); stops early when QuitRequested; returns frames run.
//   static bool QuitRequested                 set by Application.Quit(); the host then calls quit().
//   static void pause(bool paused)            app to background (true) / back (false): OnApplicationFocus(!paused) and
//       OnApplicationPause(paused) to every awake component of active scene objects; PlayerPrefs written on pause.
//   static void quit()                         OnApplicationQuit to all, then every scene object destroyed
//       (OnDisable/OnDestroy), then PlayerPrefs written. Once only.
//   static void reset()                        forgets everything (objects without messages, registrations, time,
//       input, prefs in memory, log listeners) so a test can init again.
//   static void set_output(TextWriter stdout, TextWriter stderr)   where Debug/OpenURL/Vibrate print (default Console).
//   static void send_trigger_enter(GameObject trigger, GameObject other)   OnTriggerEnter(Collider) on both sides,
//       each with the other's collider (also on the object of an attached Rigidbody, if different).
//   static void send_collision_enter(GameObject a, GameObject b)          OnCollisionEnter(Collision) on both (the
//       Collision carries no contact data: nothing reads it).
//   static void make_asset(Object asset)       turns an object (a GameObject tree) into an asset, out of the scene.
// Input (UnityEngine.Input), each for the NEXT frame only (then back to rest):
//   add_touch(Touch t), add_touch(int finger_id, Vector2 position, TouchPhase phase), press_key(KeyCode)
//   (down next frame, up the frame after), set_frame_acceleration(Vector3), clear(). The screen is 720x1280.
// Assets and templates:
//   GameObject.new_asset(string name[, Transform parent]) creates a prefab template (an asset: outside the scene,
//   no messages, not found by Find/FindObjectsOfType, survives LoadScene); `new GameObject(n)` parented under an asset
//   object (SetParent) becomes part of it. Instantiate(asset) gives a live scene clone (active if the asset's
//   activeSelf). To build a scene object with fields set before Awake: go.SetActive(false), AddComponent, set fields,
//   go.SetActive(true) (Awake/OnEnable run then, as Unity does).
//   Object.is_asset; Object.find_all<T>(bool include_inactive) enumerates live scene objects for other stand-ins
//   (Physics, NGUI).
// Scenes: SceneManager.register_scene(string name, Action builder). LoadScene(name) happens at the end of the current
//   frame (at once if no frame is running): all scene objects but DontDestroyOnLoad ones are destroyed, then the
//   builder runs.
// Resources: Resources.register(string path, Object asset); Load(path[, type]) returns it (null if none).
// Java: AndroidJavaRegistry.register(string java_class_name, Type stand_in_type),
//   AndroidJavaRegistry.send_message(string game_object_name, string method_name, string message).
// =========================================================================
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		const float k_frame_seconds = 1f / 60f;

		struct DelayedDestroy
		{
			internal Object target;
			internal double due;
		}

		sealed class PendingLoad
		{
			internal string name;
			internal LoadSceneMode mode;
			internal AsyncOperation operation;
			internal int frame;
		}

		internal static readonly List<GameObject> s_scene_objects = new List<GameObject>();
		internal static readonly List<ScriptableObject> s_scriptable_objects = new List<ScriptableObject>();
		internal static readonly List<Component> s_loop = new List<Component>();
		static List<Component> s_start_queue = new List<Component>();
		static List<Component> s_start_batch = new List<Component>();
		static List<Object> s_destroy_queue = new List<Object>();
		static List<Object> s_destroy_batch = new List<Object>();
		static readonly List<DelayedDestroy> s_delayed_destroys = new List<DelayedDestroy>();
		static readonly List<PendingLoad> s_pending_loads = new List<PendingLoad>();
		static bool s_scene_dirty;
		internal static bool s_in_frame;
		internal static bool s_quit_requested;
		static bool s_quit_done;
		static bool s_in_log_callback;
		static bool s_in_scene_load;
		static TextWriter s_out = Console.Out;
		static TextWriter s_err = Console.Error;
		static readonly object s_write_lock = new object();

		// =============== host-facing ===============

		public static bool QuitRequested
		{
			get { return s_quit_requested; }
		}

		public static void init(string data_folder, bool development_build, int random_seed = 1)
		{
			string full = Path.GetFullPath(data_folder);
			Directory.CreateDirectory(full);
			Application.s_persistent_data_path = full;
			Debug.s_debug_build = development_build;
			Random.InitState(random_seed);
			PlayerPrefs.load(full);
		}

		public static void set_output(TextWriter stdout, TextWriter stderr)
		{
			lock (s_write_lock)
			{
				s_out = stdout ?? Console.Out;
				s_err = stderr ?? Console.Error;
			}
		}

		public static int run_frames(int count)
		{
			int done = 0;
			while (done < count && !s_quit_requested)
			{
				run_frame();
				done++;
			}
			return done;
		}

		public static int run_seconds(float game_seconds)
		{
			return run_frames((int)Math.Round(game_seconds * 60.0));
		}

		public static void run_frame()
		{
			if (s_in_frame)
			{
				throw new InvalidOperationException("Engine.run_frame called inside a frame");
			}
			s_in_frame = true;
			try
			{
				Time.s_frame++;
				// Unity measures deltaTime from the real time that has passed, capped by
				// Time.maximumDeltaTime. Here every frame adds exactly k_frame_seconds, and
				// run_frame never reads Application's target frame rate.
				Time.s_unscaled_delta = k_frame_seconds;
				Time.s_unscaled_time += k_frame_seconds;
				float delta = k_frame_seconds * Time.s_time_scale;
				Time.s_delta = delta;
				Time.s_time += delta;
				Input.begin_frame();
				AndroidJavaRegistry.deliver_messages();
				run_pending_starts();
				double fixed_delta = Time.s_fixed_delta;
				// In Unity, Time.maximumDeltaTime also bounds how many fixed steps a single frame
				// may catch up. This loop has no such cap and runs every step whose time has come.
				while (Time.s_fixed_time + fixed_delta <= Time.s_time + 1e-7)
				{
					Time.s_fixed_time += fixed_delta;
					Time.s_in_fixed = true;
					try
					{
						run_phase(0);
						Scheduler.run_fixed();
					}
					finally
					{
						Time.s_in_fixed = false;
					}
				}
				run_pending_starts();
				run_phase(1);
				Scheduler.run_after_update();
				run_pending_starts();
				run_phase(2);
				Scheduler.run_end_of_frame();
				flush_destroys();
				process_scene_loads();
				flush_destroys();
				compact();
			}
			finally
			{
				s_in_frame = false;
			}
		}

		public static void pause(bool paused)
		{
			List<Component> targets = awake_components(true);
			if (paused)
			{
				send_bool(targets, false, (t) => t.OnApplicationFocus);
				send_bool(targets, true, (t) => t.OnApplicationPause);
				PlayerPrefs.write();
			}
			else
			{
				send_bool(targets, false, (t) => t.OnApplicationPause);
				send_bool(targets, true, (t) => t.OnApplicationFocus);
			}
		}

		public static void quit()
		{
			if (s_quit_done)
			{
				return;
			}
			s_quit_done = true;
			s_quit_requested = true;
			List<Component> targets = awake_components(false);
			for (int i = 0; i < targets.Count; i++)
			{
				Component c = targets[i];
				if (!c.m_destroyed && c.m_table.OnApplicationQuit != null)
				{
					Messages.call(c.m_table.OnApplicationQuit, c);
				}
			}
			List<GameObject> roots = new List<GameObject>();
			for (int i = 0; i < s_scene_objects.Count; i++)
			{
				GameObject go = s_scene_objects[i];
				if (!go.m_destroyed && go.m_in_scene && (object)go.m_transform.m_parent == null)
				{
					roots.Add(go);
				}
			}
			for (int i = 0; i < roots.Count; i++)
			{
				destroy_now(roots[i]);
			}
			ScriptableObject[] scriptables = s_scriptable_objects.ToArray();
			for (int i = 0; i < scriptables.Length; i++)
			{
				if (Object.alive(scriptables[i]) && scriptables[i].m_enabled_sent)
				{
					scriptables[i].m_enabled_sent = false;
					MessageTable table = Messages.table(scriptables[i].GetType());
					if (table.OnDisable != null)
					{
						Messages.call(table.OnDisable, scriptables[i]);
					}
				}
			}
			compact();
			PlayerPrefs.write();
		}

		public static void reset()
		{
			for (int i = 0; i < s_scene_objects.Count; i++)
			{
				GameObject go = s_scene_objects[i];
				go.m_destroyed = true;
				for (int c = 0; c < go.m_components.Count; c++)
				{
					go.m_components[c].m_destroyed = true;
				}
			}
			s_scene_objects.Clear();
			s_scriptable_objects.Clear();
			s_loop.Clear();
			s_start_queue.Clear();
			s_start_batch.Clear();
			s_destroy_queue.Clear();
			s_destroy_batch.Clear();
			s_delayed_destroys.Clear();
			s_pending_loads.Clear();
			s_scene_dirty = false;
			s_quit_requested = false;
			s_quit_done = false;
			Scheduler.reset();
			Time.reset();
			Input.clear();
			PlayerPrefs.reset();
			SceneManager.reset(true);
			Resources.reset();
			AndroidJavaRegistry.reset(true);
			Application.clear_log_listeners();
			Application.s_persistent_data_path = "";
			Application.s_target_frame_rate = -1;
			Debug.s_debug_build = false;
		}

		public static void send_trigger_enter(GameObject trigger, GameObject other)
		{
			send_trigger(trigger, other, (t) => t.OnTriggerEnter);
		}

		public static void send_collision_enter(GameObject a, GameObject b)
		{
			if (!Object.alive(a) || !Object.alive(b))
			{
				return;
			}
			send_to_body(a, a.GetComponent<Collider>(), (t) => t.OnCollisionEnter, new Collision());
			send_to_body(b, b.GetComponent<Collider>(), (t) => t.OnCollisionEnter, new Collision());
		}

		static void send_trigger(GameObject trigger, GameObject other, Func<MessageTable, System.Reflection.MethodInfo> pick)
		{
			if (!Object.alive(trigger) || !Object.alive(other))
			{
				return;
			}
			Collider trigger_collider = trigger.GetComponent<Collider>();
			Collider other_collider = other.GetComponent<Collider>();
			send_to_body(trigger, trigger_collider, pick, other_collider);
			send_to_body(other, other_collider, pick, trigger_collider);
		}

		static void send_to_body(GameObject go, Collider own, Func<MessageTable, System.Reflection.MethodInfo> pick, object arg)
		{
			Messages.send_physics(go, pick, arg);
			if ((object)own != null && !own.m_destroyed)
			{
				Rigidbody body = own.attachedRigidbody;
				if ((object)body != null && !ReferenceEquals(body.gameObject, go))
				{
					Messages.send_physics(body.gameObject, pick, arg);
				}
			}
		}

		public static void make_asset(Object asset)
		{
			if (!Object.alive(asset))
			{
				return;
			}
			GameObject go = asset as GameObject;
			Component component = asset as Component;
			if ((object)component != null)
			{
				go = component.m_game_object;
			}
			if ((object)go == null)
			{
				asset.m_is_asset = true;
				return;
			}
			if (go.m_is_asset)
			{
				return;
			}
			Transform parent = go.m_transform.m_parent;
			if ((object)parent != null)
			{
				parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			convert_to_asset(go);
		}

		// =============== output ===============

		internal static void write_out(string text)
		{
			lock (s_write_lock)
			{
				s_out.WriteLine(text);
				s_out.Flush();
			}
		}

		internal static void log(LogType type, string message, string stack_trace)
		{
			lock (s_write_lock)
			{
				TextWriter writer = type == LogType.Log ? s_out : s_err;
				writer.WriteLine(message);
				writer.Flush();
			}
			raise_log(message, stack_trace, type, 3);
		}

		internal static void log_exception(Exception exception)
		{
			if (exception == null)
			{
				log(LogType.Exception, "Null", null);
				return;
			}
			string condition = exception.GetType().Name + ": " + exception.Message;
			string stack = exception.StackTrace ?? "";
			Exception inner = exception.InnerException;
			while (inner != null)
			{
				stack += "\nRethrow as / inner " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace;
				inner = inner.InnerException;
			}
			lock (s_write_lock)
			{
				s_err.WriteLine(condition);
				if (stack.Length > 0)
				{
					s_err.WriteLine(stack);
				}
				s_err.Flush();
			}
			raise_log(condition, stack, LogType.Exception, 0);
		}

		static void raise_log(string condition, string stack_trace, LogType type, int skip_frames)
		{
			if (!Application.has_log_listeners || s_in_log_callback)
			{
				return;
			}
			s_in_log_callback = true;
			try
			{
				if (stack_trace == null)
				{
					// Handlers of logMessageReceived get a stack trace in .NET's
					// System.Diagnostics.StackTrace text, not Unity's lines of the form
					// "Class:Method () (at file:line)", so a handler that parses the trace sees a
					// different layout.
					stack_trace = new System.Diagnostics.StackTrace(skip_frames, false).ToString();
				}
				Application.raise_log(condition, stack_trace, type);
			}
			catch (Exception e)
			{
				lock (s_write_lock)
				{
					s_err.WriteLine("Exception in a logMessageReceived handler: " + e);
				}
			}
			finally
			{
				s_in_log_callback = false;
			}
		}

		// =============== object lifecycle ===============

		internal static void register_scene_object(GameObject go)
		{
			go.m_in_scene = true;
			go.m_is_asset = false;
			s_scene_objects.Add(go);
		}

		internal static void convert_to_asset(GameObject go)
		{
			go.m_is_asset = true;
			if (go.m_in_scene)
			{
				go.m_in_scene = false;
				s_scene_dirty = true;
				List<Component> components = go.m_components;
				for (int i = 0; i < components.Count; i++)
				{
					Component c = components[i];
					c.m_on = false;
					MonoBehaviour behaviour = c as MonoBehaviour;
					if ((object)behaviour != null)
					{
						Scheduler.stop_all(behaviour);
						Scheduler.cancel_invoke(behaviour, null);
					}
				}
			}
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				convert_to_asset(children[i].m_game_object);
			}
		}

		/// <summary>Recomputes activeInHierarchy below go after its activeSelf or parent changed, and sends
		/// Awake/OnEnable or OnDisable (stopping coroutines) to the objects whose state changed.</summary>
		internal static void refresh_activation(GameObject go)
		{
			Transform parent = go.m_transform.m_parent;
			bool parent_active = (object)parent == null || parent.m_game_object.m_active_h;
			bool value = go.m_active_self && parent_active;
			if (value == go.m_active_h)
			{
				return;
			}
			List<GameObject> changed = new List<GameObject>();
			set_active_h(go, parent_active, changed);
			if (!go.m_in_scene)
			{
				return;
			}
			for (int i = 0; i < changed.Count; i++)
			{
				if (value)
				{
					activate_game_object(changed[i]);
				}
				else
				{
					deactivate_game_object(changed[i]);
				}
			}
		}

		static void set_active_h(GameObject go, bool parent_active, List<GameObject> changed)
		{
			bool value = go.m_active_self && parent_active;
			if (value == go.m_active_h)
			{
				return;
			}
			go.m_active_h = value;
			changed.Add(go);
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				set_active_h(children[i].m_game_object, value, changed);
			}
		}

		static void activate_game_object(GameObject go)
		{
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				if (go.m_destroyed || !go.m_active_h || !go.m_in_scene)
				{
					return;
				}
				Component c = components[i];
				if (!c.m_destroyed)
				{
					activate_component(c);
				}
			}
		}

		static void deactivate_game_object(GameObject go)
		{
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				if (go.m_active_h)
				{
					return;
				}
				Component c = components[i];
				if (c.m_on)
				{
					c.m_on = false;
					if (c.m_table != null && c.m_table.OnDisable != null)
					{
						Messages.call(c.m_table.OnDisable, c);
					}
				}
				MonoBehaviour behaviour = c as MonoBehaviour;
				if ((object)behaviour != null)
				{
					Scheduler.stop_all(behaviour);
				}
			}
		}

		/// <summary>Awake (first time) and OnEnable (if enabled) for a component whose object is active in the scene.</summary>
		internal static void activate_component(Component c)
		{
			GameObject go = c.m_game_object;
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				MessageTable table = Messages.table(c.GetType());
				c.m_table = table;
				if (table.has_loop && !c.m_in_loop_list)
				{
					c.m_in_loop_list = true;
					s_loop.Add(c);
				}
				if (table.Awake != null)
				{
					Messages.call(table.Awake, c);
				}
				if (c.m_destroyed || !go.m_active_h || !go.m_in_scene)
				{
					return;
				}
			}
			if (!c.m_on && c.enabled_flag)
			{
				turn_on(c);
			}
		}

		static void turn_on(Component c)
		{
			c.m_on = true;
			MessageTable table = c.m_table;
			if (table.OnEnable != null)
			{
				Messages.call(table.OnEnable, c);
			}
			if (table.has_loop && !c.m_started && !c.m_start_queued && c.m_on)
			{
				c.m_start_queued = true;
				s_start_queue.Add(c);
			}
		}

		internal static void on_enabled_changed(Behaviour b)
		{
			if (b.m_destroyed || !b.m_awoken)
			{
				return;
			}
			GameObject go = b.m_game_object;
			if ((object)go == null || !go.m_in_scene || !go.m_active_h)
			{
				return;
			}
			if (b.m_enabled && !b.m_on)
			{
				turn_on(b);
			}
			else if (!b.m_enabled && b.m_on)
			{
				b.m_on = false;
				if (b.m_table.OnDisable != null)
				{
					Messages.call(b.m_table.OnDisable, b);
				}
			}
		}

		internal static void start_scriptable_object(ScriptableObject so)
		{
			s_scriptable_objects.Add(so);
			MessageTable table = Messages.table(so.GetType());
			if (table.Awake != null)
			{
				Messages.call(table.Awake, so);
			}
			if (so.m_destroyed)
			{
				return;
			}
			so.m_enabled_sent = true;
			if (table.OnEnable != null)
			{
				Messages.call(table.OnEnable, so);
			}
		}

		static void run_pending_starts()
		{
			int guard = 0;
			while (s_start_queue.Count > 0 && guard++ < 64)
			{
				List<Component> batch = s_start_queue;
				s_start_queue = s_start_batch;
				s_start_batch = batch;
				for (int i = 0; i < batch.Count; i++)
				{
					Component c = batch[i];
					c.m_start_queued = false;
					if (c.m_destroyed || c.m_started || !c.m_on || !c.m_game_object.m_in_scene)
					{
						continue;
					}
					c.m_started = true;
					if (c.m_table.Start != null)
					{
						object result = Messages.call(c.m_table.Start, c);
						System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
						MonoBehaviour behaviour = c as MonoBehaviour;
						if (routine != null && (object)behaviour != null && !behaviour.m_destroyed)
						{
							Scheduler.start(behaviour, routine);
						}
					}
				}
				batch.Clear();
			}
		}

		/// <summary>0: FixedUpdate, 1: Update, 2: LateUpdate, on every started, enabled component of an active object.</summary>
		static void run_phase(int which)
		{
			List<Component> loop = s_loop;
			int count = loop.Count;
			for (int i = 0; i < count; i++)
			{
				Component c = loop[i];
				if (!c.m_on || !c.m_started || c.m_destroyed)
				{
					continue;
				}
				MessageTable table = c.m_table;
				Action<object> message = which == 1 ? table.Update : which == 2 ? table.LateUpdate : table.FixedUpdate;
				if (message != null)
				{
					Messages.call(message, c);
				}
			}
		}

		// =============== destroy ===============

		internal static void queue_destroy(Object target, float t)
		{
			if (t > 0f)
			{
				DelayedDestroy delayed = new DelayedDestroy();
				delayed.target = target;
				delayed.due = Time.s_time + t;
				s_delayed_destroys.Add(delayed);
				return;
			}
			if (target.m_destroy_pending)
			{
				return;
			}
			target.m_destroy_pending = true;
			s_destroy_queue.Add(target);
		}

		static void flush_destroys()
		{
			if (s_delayed_destroys.Count > 0)
			{
				for (int i = s_delayed_destroys.Count - 1; i >= 0; i--)
				{
					DelayedDestroy delayed = s_delayed_destroys[i];
					if (Time.s_time + 1e-7 >= delayed.due)
					{
						s_delayed_destroys.RemoveAt(i);
						if (Object.alive(delayed.target))
						{
							queue_destroy(delayed.target, 0f);
						}
					}
				}
			}
			int guard = 0;
			while (s_destroy_queue.Count > 0 && guard++ < 64)
			{
				List<Object> batch = s_destroy_queue;
				s_destroy_queue = s_destroy_batch;
				s_destroy_batch = batch;
				for (int i = 0; i < batch.Count; i++)
				{
					Object target = batch[i];
					target.m_destroy_pending = false;
					destroy_now(target);
				}
				batch.Clear();
			}
		}

		internal static void destroy_now(Object target)
		{
			if (!Object.alive(target))
			{
				return;
			}
			GameObject go = target as GameObject;
			if ((object)go != null)
			{
				destroy_game_object(go);
				return;
			}
			Component component = target as Component;
			if ((object)component != null)
			{
				destroy_component(component);
				return;
			}
			ScriptableObject so = target as ScriptableObject;
			if ((object)so != null)
			{
				MessageTable table = Messages.table(so.GetType());
				if (so.m_enabled_sent)
				{
					so.m_enabled_sent = false;
					if (table.OnDisable != null)
					{
						Messages.call(table.OnDisable, so);
					}
				}
				if (table.OnDestroy != null)
				{
					Messages.call(table.OnDestroy, so);
				}
				so.m_destroyed = true;
				s_scriptable_objects.Remove(so);
				return;
			}
			target.m_destroyed = true;
		}

		static void collect_subtree(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++)
			{
				collect_subtree(children[i].m_game_object, result);
			}
		}

		static void destroy_game_object(GameObject go)
		{
			List<GameObject> subtree = new List<GameObject>();
			collect_subtree(go, subtree);
			for (int g = 0; g < subtree.Count; g++)
			{
				subtree[g].m_destroy_pending = true;
			}
			if (go.m_in_scene)
			{
				for (int g = 0; g < subtree.Count; g++)
				{
					List<Component> components = subtree[g].m_components;
					for (int i = 0; i < components.Count; i++)
					{
						Component c = components[i];
						if (c.m_on && !c.m_destroyed)
						{
							c.m_on = false;
							if (c.m_table.OnDisable != null)
							{
								Messages.call(c.m_table.OnDisable, c);
							}
						}
					}
				}
				for (int g = 0; g < subtree.Count; g++)
				{
					List<Component> components = subtree[g].m_components;
					for (int i = 0; i < components.Count; i++)
					{
						MonoBehaviour behaviour = components[i] as MonoBehaviour;
						if ((object)behaviour != null)
						{
							Scheduler.stop_all(behaviour);
							Scheduler.cancel_invoke(behaviour, null);
						}
					}
				}
				for (int g = 0; g < subtree.Count; g++)
				{
					List<Component> components = subtree[g].m_components;
					for (int i = 0; i < components.Count; i++)
					{
						Component c = components[i];
						if (c.m_awoken && !c.m_destroyed && c.m_table.OnDestroy != null)
						{
							Messages.call(c.m_table.OnDestroy, c);
						}
					}
				}
			}
			Transform parent = go.m_transform.m_parent;
			if ((object)parent != null)
			{
				parent.m_children.Remove(go.m_transform);
			}
			for (int g = 0; g < subtree.Count; g++)
			{
				GameObject dead = subtree[g];
				dead.m_destroyed = true;
				dead.m_destroy_pending = false;
				dead.m_active_h = false;
				List<Component> components = dead.m_components;
				for (int i = 0; i < components.Count; i++)
				{
					components[i].m_destroyed = true;
					components[i].m_on = false;
				}
			}
			s_scene_dirty = true;
		}

		static void destroy_component(Component c)
		{
			GameObject go = c.m_game_object;
			if (go.m_in_scene)
			{
				if (c.m_on)
				{
					c.m_on = false;
					if (c.m_table.OnDisable != null)
					{
						Messages.call(c.m_table.OnDisable, c);
					}
				}
				MonoBehaviour behaviour = c as MonoBehaviour;
				if ((object)behaviour != null)
				{
					Scheduler.stop_all(behaviour);
					Scheduler.cancel_invoke(behaviour, null);
				}
				if (c.m_awoken && c.m_table.OnDestroy != null)
				{
					Messages.call(c.m_table.OnDestroy, c);
				}
			}
			go.m_components.Remove(c);
			c.m_destroyed = true;
			c.m_on = false;
			s_scene_dirty = true;
		}

		static void compact()
		{
			if (s_scene_dirty)
			{
				s_scene_dirty = false;
				s_scene_objects.RemoveAll((go) => go.m_destroyed || !go.m_in_scene);
				s_loop.RemoveAll((c) =>
				{
					bool gone = c.m_destroyed || !c.m_game_object.m_in_scene;
					if (gone)
					{
						c.m_in_loop_list = false;
					}
					return gone;
				});
			}
			Scheduler.compact();
		}

		// =============== scenes ===============

		internal static bool request_scene_load(string name, LoadSceneMode mode, AsyncOperation operation)
		{
			if (name == null || !SceneManager.s_builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			// Unity's SceneManager.LoadScene never loads during the call itself; the scene arrives
			// in the next frame. Here, a load requested outside a running frame destroys the old
			// scene and runs the builder before this method returns.
			if (operation == null && !s_in_frame && !s_in_scene_load)
			{
				load_scene_now(name, mode);
				flush_destroys();
				compact();
				return true;
			}
			PendingLoad load = new PendingLoad();
			load.name = name;
			load.mode = mode;
			load.operation = operation;
			load.frame = Time.s_frame;
			s_pending_loads.Add(load);
			return true;
		}

		static void process_scene_loads()
		{
			if (s_pending_loads.Count == 0)
			{
				return;
			}
			PendingLoad[] loads = s_pending_loads.ToArray();
			s_pending_loads.Clear();
			for (int i = 0; i < loads.Length; i++)
			{
				PendingLoad load = loads[i];
				if (load.operation == null)
				{
					load_scene_now(load.name, load.mode);
				}
				else if (Time.s_frame > load.frame && load.operation.allowSceneActivation)
				{
					load_scene_now(load.name, load.mode);
					load.operation.complete();
				}
				else
				{
					load.operation.m_progress = 0.9f;
					s_pending_loads.Add(load);
				}
			}
		}

		static void load_scene_now(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				List<GameObject> roots = new List<GameObject>();
				for (int i = 0; i < s_scene_objects.Count; i++)
				{
					GameObject go = s_scene_objects[i];
					if (!go.m_destroyed && go.m_in_scene && (object)go.m_transform.m_parent == null && !go.m_dont_destroy_on_load)
					{
						roots.Add(go);
					}
				}
				for (int i = 0; i < roots.Count; i++)
				{
					destroy_now(roots[i]);
				}
				SceneManager.set_active(name);
			}
			Action builder;
			if (SceneManager.s_builders.TryGetValue(name, out builder) && builder != null)
			{
				bool was_loading = s_in_scene_load;
				s_in_scene_load = true;
				try
				{
					builder();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					s_in_scene_load = was_loading;
				}
			}
		}

		// =============== find ===============

		internal static GameObject find_game_object(string name)
		{
			if (name == null)
			{
				return null;
			}
			List<GameObject> all = s_scene_objects;
			if (name.IndexOf('/') < 0)
			{
				for (int i = 0; i < all.Count; i++)
				{
					GameObject go = all[i];
					if (!go.m_destroyed && go.m_active_h && go.m_in_scene && go.m_name == name)
					{
						return go;
					}
				}
				return null;
			}
			bool root_only = name[0] == '/';
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			for (int i = 0; i < all.Count; i++)
			{
				GameObject go = all[i];
				if (go.m_destroyed || !go.m_active_h || !go.m_in_scene || go.m_name != first)
				{
					continue;
				}
				if (root_only && (object)go.m_transform.m_parent != null)
				{
					continue;
				}
				if (rest.Length == 0)
				{
					return go;
				}
				Transform found = go.m_transform.Find(rest);
				if ((object)found != null && found.m_game_object.m_active_h)
				{
					return found.m_game_object;
				}
			}
			return null;
		}

		/// <summary>Visits the live scene objects assignable to type (GameObjects, components, ScriptableObjects) in
		/// creation order; visit returns false to stop.</summary>
		internal static void find_objects(Type type, bool include_inactive, Func<Object, bool> visit)
		{
			bool want_game_objects = type.IsAssignableFrom(typeof(GameObject));
			bool want_components = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component));
			bool want_scriptables = type.IsInterface || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject));
			if (want_game_objects || want_components)
			{
				List<GameObject> all = s_scene_objects;
				for (int i = 0; i < all.Count; i++)
				{
					GameObject go = all[i];
					if (go.m_destroyed || !go.m_in_scene || (!include_inactive && !go.m_active_h))
					{
						continue;
					}
					if (want_game_objects && !visit(go))
					{
						return;
					}
					if (want_components)
					{
						List<Component> components = go.m_components;
						for (int c = 0; c < components.Count; c++)
						{
							Component component = components[c];
							if (!component.m_destroyed && type.IsInstanceOfType(component) && !visit(component))
							{
								return;
							}
						}
					}
				}
			}
			if (want_scriptables)
			{
				List<ScriptableObject> all = s_scriptable_objects;
				for (int i = 0; i < all.Count; i++)
				{
					ScriptableObject so = all[i];
					if (!so.m_destroyed && type.IsInstanceOfType(so) && !visit(so))
					{
						return;
					}
				}
			}
		}

		static List<Component> awake_components(bool active_only)
		{
			List<Component> result = new List<Component>();
			List<GameObject> all = s_scene_objects;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject go = all[i];
				if (go.m_destroyed || !go.m_in_scene || (active_only && !go.m_active_h))
				{
					continue;
				}
				List<Component> components = go.m_components;
				for (int c = 0; c < components.Count; c++)
				{
					Component component = components[c];
					if (component.m_awoken && !component.m_destroyed)
					{
						result.Add(component);
					}
				}
			}
			return result;
		}

		static void send_bool(List<Component> targets, bool value, Func<MessageTable, System.Reflection.MethodInfo> pick)
		{
			object boxed = value;
			for (int i = 0; i < targets.Count; i++)
			{
				Component c = targets[i];
				if (c.m_destroyed)
				{
					continue;
				}
				System.Reflection.MethodInfo method = pick(c.m_table);
				if (method != null)
				{
					object ignored;
					Messages.call(method, c, boxed, out ignored);
				}
			}
		}
	}
}
