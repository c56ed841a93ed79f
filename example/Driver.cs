// The start's input: one typed user action a line, delivered through the stand-in engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Reads actions (tap, drag, swipe, key, pause, wait, list, quit) and runs the frame loop between them,
	/// no faster than Settings.Speed times the wall clock, so that the server's answers keep up.
	/// </summary>
	public static class Driver
	{
		/// <summary>Game time run after each action.</summary>
		public const float AfterAction = 0.1f;

		public const string Help = "actions: tap NAME[#N] | drag NAME TO-NAME | swipe left|right | key escape | pause SECONDS | wait SECONDS | list [NAME] | quit";

		/// <summary>Exceptions collected by the engine so far (they are taken out of Engine.Exceptions as they are reported).</summary>
		public static int ExceptionCount { get; private set; }

		/// <summary>Runs the actions of input until quit, its end or the game quitting; returns the exception count.</summary>
		public static int Run(TextReader input, TextWriter output)
		{
			Advance(AfterAction);
			Report(output);
			string line;
			while ((line = input.ReadLine()) != null && Execute(line, output))
			{
				Report(output);
				if (Engine.QuitRequested)
				{
					output.WriteLine("[example] the game quit");
					break;
				}
			}
			Report(output);
			output.WriteLine("[example] end: " + ExceptionCount + " exception(s)");
			return ExceptionCount;
		}

		/// <summary>One action; false for quit.</summary>
		public static bool Execute(string line, TextWriter output)
		{
			var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return true;
			}
			output.WriteLine("> " + string.Join(" ", words));
			float seconds = 0f;
			bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;
			switch (words[0])
			{
				case "quit":
					return false;
				case "tap" when words.Length == 2:
					var target = Find(words[1], output);
					if (target != null && !Engine.Tap(target))
					{
						output.WriteLine("[example] " + words[1] + " took no tap (not interactable, or nothing handles it)");
					}
					break;
				case "drag" when words.Length == 3:
					var from = Find(words[1], output);
					var to = Find(words[2], output);
					if (from != null && to != null && !Engine.Drag(from, from.transform.position, to.transform.position, 10))
					{
						output.WriteLine("[example] " + words[1] + " took no drag");
					}
					break;
				case "swipe" when words.Length == 2 && (words[1] == "left" || words[1] == "right"):
					Swipe(words[1] == "left" ? -1 : 1);
					break;
				case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
					Engine.PressKey(key);
					break;
				case "pause" when timed:
					Engine.PauseApplication(true);
					Advance(seconds);
					Engine.PauseApplication(false);
					break;
				case "wait" when timed:
					Advance(seconds);
					return true;
				case "list" when words.Length <= 2:
					List(words.Length == 2 ? words[1] : null, output);
					return true;
				default:
					output.WriteLine("[example] unknown action. " + Help);
					return true;
			}
			Advance(AfterAction);
			return true;
		}

		/// <summary>Runs the frame loop for that much game time, paced against the wall clock.</summary>
		public static void Advance(float seconds)
		{
			var clock = Stopwatch.StartNew();
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - start < seconds - 1e-4f)
			{
				Engine.Tick();
				double ahead = (Time.realtimeSinceStartup - start) / Scenes.Settings.Speed - clock.Elapsed.TotalSeconds;
				if (ahead > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
		}

		/// <summary>A quick horizontal mouse stroke across the screen's middle (left: towards smaller x).</summary>
		static void Swipe(int direction)
		{
			float y = Screen.height / 2f, x = Screen.width / 2f - direction * 300f;
			Engine.MouseDown(new Vector2(x, y));
			for (int i = 1; i <= 3; i++)
			{
				Engine.MouseMove(new Vector2(x + direction * 150f * i, y));
			}
			Engine.MouseUp(new Vector2(x + direction * 600f, y));
			Advance(Engine.FrameTime * 5);
		}

		/// <summary>By name or "Parent/Child" suffix (Engine.FindByPath); NAME#N is the N-th active match.</summary>
		static GameObject Find(string path, TextWriter output)
		{
			int hash = path.LastIndexOf('#');
			GameObject found;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n) && n > 0)
			{
				var parts = path.Substring(0, hash).Split('/');
				found = Engine.AllObjects.Where(o => o.activeInHierarchy && Matches(o.transform, parts)).Skip(n - 1).FirstOrDefault();
			}
			else
			{
				found = Engine.FindByPath(path);
			}
			if (found == null)
			{
				output.WriteLine("[example] nothing active is named " + path + " (try: list)");
			}
			return found;
		}

		static bool Matches(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null || t.name != parts[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The active objects (all, or NAME and its children): path, text, and what takes taps.</summary>
		static void List(string name, TextWriter output)
		{
			IEnumerable<GameObject> roots = Engine.AllObjects.Where(o => o.transform.parent == null && o.activeInHierarchy);
			if (name != null)
			{
				var found = Find(name, output);
				roots = found == null ? new GameObject[0] : new[] { found };
			}
			foreach (var root in roots)
			{
				List(root.transform, output);
			}
		}

		static void List(Transform t, TextWriter output)
		{
			if (!t.gameObject.activeSelf)
			{
				return;
			}
			var line = PathOf(t);
			var text = t.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
			{
				line += " \"" + text.text.Replace("\n", "\\n") + "\"";
			}
			var image = t.GetComponent<Image>();
			if (image != null && image.sprite != null)
			{
				line += " <" + image.sprite.name + ">";
			}
			var selectable = t.GetComponent<Selectable>();
			if (selectable != null)
			{
				line += " [" + (selectable is Toggle toggle ? (toggle.isOn ? "toggle on" : "toggle off") : "button")
					+ (selectable.IsInteractable() ? "" : ", not interactable") + "]";
			}
			else if (t.GetComponent<IPointerUpHandler>() != null || t.GetComponent<IPointerClickHandler>() != null)
			{
				line += " [tap]";
			}
			output.WriteLine(line);
			foreach (Transform child in t)
			{
				List(child, output);
			}
		}

		static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		/// <summary>Prints the exceptions the engine collected since the last report, and takes them out.</summary>
		static void Report(TextWriter output)
		{
			foreach (var e in Engine.Exceptions)
			{
				output.WriteLine("[example] exception: " + e.GetType().Name + ": " + e.Message + " at " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
			}
			ExceptionCount += Engine.Exceptions.Count;
			Engine.Exceptions.Clear();
		}
	}
}
