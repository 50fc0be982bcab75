// The host: a console program that plays Unity's part for Coin Dozer. It starts the engine stand-in on a data folder,
// registers the start (scene and prefab builders), loads the Loading scene, runs the player loop at 60 frames a game
// second and reads a player's commands from standard input, one a line. The game's behaviour stays in the game.
//
//   dotnet run --project host -- [--app standard|haunted|jackpot|pirates] [--store google|amazon] [--data DIR] [--development]
//
// Commands: wait SECONDS | tap NAME | touch NAME | enter TRIGGER OBJECT|* | shake | key KEY | pause | resume | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CoinDozerHost
{
	public static class Program
	{
		private const int TOUCH_HOLD_FRAMES = 3;
		private const int FRAMES_AFTER_INPUT = 2;
		private const float TOUCH_PULL_SHARE = 0.9f;

		public static int Main(string[] args)
		{
			string app = "standard";
			string store = "google";
			string data_folder = "data";
			bool development = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--app": app = args[++i]; break;
					case "--store": store = args[++i]; break;
					case "--data": data_folder = args[++i]; break;
					case "--development": development = true; break;
					default:
						Console.Error.WriteLine("unknown option: " + args[i]);
						return 2;
				}
			}

			// the app variant and the store are settings that the game's Platforms reads
			Environment.SetEnvironmentVariable("COIN_DOZER_APP", app);
			Environment.SetEnvironmentVariable("COIN_DOZER_STORE", store);

			Engine.init(data_folder, development);
			Startup.register();
			Console.WriteLine(string.Format("host: {0} app, {1} store, data in {2}{3}", app, store, Path.GetFullPath(data_folder), development ? ", development build" : ""));
			SceneManager.LoadScene(Startup.FIRST_SCENE);

			string line;
			while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (!run_command(line))
				{
					break;
				}
			}

			// at the end of input the app quits, as it would when the player leaves it
			Engine.quit();
			Console.WriteLine("host: quit");
			return 0;
		}

		private static bool run_command(string line)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string command = words[0].ToLowerInvariant();
			try
			{
				switch (command)
				{
					case "wait":
						float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
						int frames = Engine.run_seconds(seconds);
						Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "> wait {0}: {1} frames, game time {2:0.00}", seconds, frames, Time.time));
						break;
					case "tap":
						touch_object(words[1], 0);
						break;
					case "touch":
						touch_object(words[1], TOUCH_HOLD_FRAMES);
						break;
					case "enter":
						enter_trigger(words[1], words[2]);
						break;
					case "shake":
						Input.set_frame_acceleration(new Vector3(0f, 3f, -3f));
						Engine.run_frames(1 + FRAMES_AFTER_INPUT);
						Console.WriteLine("> shake");
						break;
					case "key":
						KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
						Input.press_key(key);
						Engine.run_frames(2 + FRAMES_AFTER_INPUT);
						Console.WriteLine("> key " + key);
						break;
					case "pause":
						Engine.pause(true);
						Console.WriteLine("> pause");
						break;
					case "resume":
						Engine.pause(false);
						Engine.run_frames(FRAMES_AFTER_INPUT);
						Console.WriteLine("> resume");
						break;
					case "show":
						show();
						break;
					case "quit":
						Console.WriteLine("> quit");
						return false;
					default:
						Console.WriteLine("> unknown command: " + line);
						break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("> bad command: " + line);
			}
			return true;
		}

		// a touch down and up on the active object NAME: a tap at its screen point; a touch (hold_frames > 0) begins there
		// and moves down across the object to end near its lower edge, as a finger pulling a lever does
		private static void touch_object(string name, int hold_frames)
		{
			GameObject target = GameObject.Find(name);
			Vector3 point;
			Camera camera;
			if (target == null || !Camera.screen_point_of(target, out point, out camera))
			{
				Console.WriteLine("> no active object to touch: " + name);
				return;
			}
			Vector2 start = new Vector2(point.x, point.y);
			Vector2 end = start;
			if (hold_frames > 0)
			{
				float half_height = screen_half_height(target, camera);
				end.y = point.y - half_height * TOUCH_PULL_SHARE;
			}
			Input.add_touch(0, start, TouchPhase.Began);
			Engine.run_frame();
			for (int i = 1; i <= hold_frames; i++)
			{
				Input.add_touch(0, Vector2.Lerp(start, end, (float)i / hold_frames), TouchPhase.Moved);
				Engine.run_frame();
			}
			Input.add_touch(0, end, TouchPhase.Ended);
			Engine.run_frame();
			Engine.run_frames(FRAMES_AFTER_INPUT);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "> {0} {1} at ({2:0}, {3:0})", hold_frames > 0 ? "touch" : "tap", name, start.x, start.y));
		}

		// half the height on the screen of the object's colliders, as the camera that sees it projects them
		private static float screen_half_height(GameObject target, Camera camera)
		{
			float low = float.MaxValue;
			float high = float.MinValue;
			foreach (Collider collider in target.GetComponentsInChildren<Collider>())
			{
				Bounds bounds = collider.bounds;
				for (int corner = 0; corner < 8; corner++)
				{
					Vector3 world = bounds.center + Vector3.Scale(bounds.extents, new Vector3((corner & 1) == 0 ? -1f : 1f, (corner & 2) == 0 ? -1f : 1f, (corner & 4) == 0 ? -1f : 1f));
					float y = camera.WorldToScreenPoint(world).y;
					low = Mathf.Min(low, y);
					high = Mathf.Max(high, y);
				}
			}
			return high > low ? (high - low) / 2f : 0f;
		}

		// what the physics would do: OBJECT (or every loose item on the board) enters the trigger TRIGGER; when TRIGGER's
		// collider is not a trigger, the two solid bodies meet (OnCollisionEnter on both)
		private static void enter_trigger(string trigger_name, string object_name)
		{
			GameObject trigger = GameObject.Find(trigger_name);
			if (trigger == null)
			{
				Console.WriteLine("> no active trigger: " + trigger_name);
				return;
			}
			List<GameObject> entering = new List<GameObject>();
			if (object_name == "*")
			{
				foreach (ItemCollectable item in loose_items())
				{
					entering.Add(item.gameObject);
				}
			}
			else
			{
				GameObject other = GameObject.Find(object_name);
				if (other != null)
				{
					entering.Add(other);
				}
			}
			Collider trigger_collider = trigger.GetComponent<Collider>();
			bool solid = trigger_collider != null && !trigger_collider.isTrigger;
			foreach (GameObject other in entering)
			{
				if (solid)
				{
					Engine.send_collision_enter(trigger, other);
				}
				else
				{
					Engine.send_trigger_enter(trigger, other);
				}
			}
			Engine.run_frames(FRAMES_AFTER_INPUT);
			Console.WriteLine(string.Format("> enter {0}: {1} object(s)", trigger_name, entering.Count));
		}

		private static List<ItemCollectable> loose_items()
		{
			List<ItemCollectable> items = new List<ItemCollectable>();
			foreach (ItemCollectable item in UnityEngine.Object.find_all<ItemCollectable>(false))
			{
				if (item.gameObject.activeInHierarchy)
				{
					items.Add(item);
				}
			}
			return items;
		}

		// the active screen, open dialogs, visible labels, the loose items and the player's resources
		private static void show()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("> show");
			text.AppendLine("screen: " + describe(() => Menus.CurrentScreen.ToString()));
			text.AppendLine("dialogs: " + describe(() =>
			{
				List<string> names = new List<string>();
				for (int i = 0; i < DialogManager.Instance.NumDialogs; i++)
				{
					names.Add(DialogManager.Instance.get_dialog(i).name);
				}
				return string.Join(", ", names.ToArray());
			}));
			foreach (UILabel label in UnityEngine.Object.find_all<UILabel>(false))
			{
				if (label.isVisible && !string.IsNullOrEmpty(label.text))
				{
					text.AppendLine("label " + label.name + ": " + label.text.Replace("\n", " "));
				}
			}
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (ItemCollectable item in loose_items())
			{
				string name = item.name.Replace("(Clone)", "");
				int count;
				counts.TryGetValue(name, out count);
				counts[name] = count + 1;
			}
			List<string> item_counts = new List<string>();
			foreach (KeyValuePair<string, int> pair in counts)
			{
				item_counts.Add(pair.Key + " x" + pair.Value);
			}
			item_counts.Sort();
			text.AppendLine("board: " + string.Join(", ", item_counts.ToArray()));
			text.AppendLine("coins: " + describe(() => CoinManager.Instance.PlayerCoins.ToString()));
			text.AppendLine("dozer dollars: " + describe(() => DozerDollarManager.Instance.PlayerDozerDollars.ToString()));
			text.AppendLine("level: " + describe(() => Progression.Instance.CurrentLevel.ToString()));
			text.Append("xp: " + describe(() => Progression.Instance.CurrentXP.ToString()));
			Console.WriteLine(text.ToString());
		}

		private static string describe(Func<string> value)
		{
			try
			{
				return value();
			}
			catch (NullReferenceException)
			{
				return "(not started)";
			}
		}
	}
}
