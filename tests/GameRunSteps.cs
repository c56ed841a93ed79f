using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Steps the job tests share, on top of GameRun (settings, typed input, what a screen shows).</summary>
public static class GameRunSteps
{
	/// <summary>Sets environment settings (null: unset) until disposed, then puts the old values back.</summary>
	public static IDisposable Env(params (string name, string value)[] settings)
	{
		var old = settings.Select(s => (s.name, Environment.GetEnvironmentVariable(s.name))).ToArray();
		foreach (var s in settings)
		{
			Environment.SetEnvironmentVariable(s.name, s.value);
		}
		return new Undo(() =>
		{
			foreach (var s in old)
			{
				Environment.SetEnvironmentVariable(s.Item1, s.Item2);
			}
		});
	}

	/// <summary>Game Center's sign-in event is static: earlier sessions' handlers go, as in a new process.</summary>
	public static void FreshGameCenter()
	{
		typeof(GameCenterManager).GetField("OnAuthFinished", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>One typed action of the start (swipe left, key escape...).</summary>
	public static void Type(this GameRun game, string action)
	{
		Driver.Execute(action, TextWriter.Null);
		game.Run(0.5f);
	}

	public static string Text(this GameRun game, string path)
	{
		return game.Find(path).GetComponent<Text>().text;
	}

	public static MainSceneState Screen(this GameRun game)
	{
		return game.Get<SceneManager>().State;
	}

	/// <summary>The number the header's scrap rollers show.</summary>
	public static int ShownScrap(this GameRun game)
	{
		var rollers = game.Get<ScrapWidget>().ScrapRollers;
		return rollers.Select((r, i) => r.CurrentDigit * (int)Math.Pow(10, i)).Sum();
	}

	/// <summary>Marks the shop's first-bag and first-box tips as seen, so they don't take the menu to the shop.</summary>
	public static GameRun ShopTipsSeen(this GameRun game)
	{
		PlayerPrefs.SetInt("buy_first_bag_tip", 1);
		PlayerPrefs.SetInt("buy_first_item_box", 1);
		PlayerPrefs.Save();
		return game;
	}

	/// <summary>The session's stored PlayerPrefs file, for the next session on the same data.</summary>
	public static string SavedPrefs(this GameRun game)
	{
		return File.ReadAllText(Path.Combine(game.DataDir, "playerprefs.txt"));
	}

	/// <summary>Starts this session on the data an earlier one left (before any scene loads).</summary>
	public static GameRun WithPrefs(this GameRun game, string prefs)
	{
		Directory.CreateDirectory(game.DataDir);
		File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.txt"), prefs);
		return game;
	}

	/// <summary>On an iPhone, where the Game Center button shows.</summary>
	public static GameRun IPhone(this GameRun game)
	{
		Engine.Platform = RuntimePlatform.IPhonePlayer;
		FreshGameCenter();
		return game;
	}

	public static bool Shown(this GameRun game, string path)
	{
		return Engine.FindByPath(path) != null;
	}

	sealed class Undo : IDisposable
	{
		readonly Action action;

		public Undo(Action action)
		{
			this.action = action;
		}

		public void Dispose()
		{
			action();
		}
	}
}
/// <summary>
/// Socket completions (the SmartFox stand-in's connect) run on the thread pool; at its minimum size (the
/// CPU count) they waited up to half a second of wall clock for a thread, as long as GameRun.Until's
/// 10 s at 20x, and logins failed now and then. The pool starts with more threads.
/// </summary>
static class ThreadPoolSetup
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		System.Threading.ThreadPool.SetMinThreads(16, 16);
	}
}
