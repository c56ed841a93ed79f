/*
 * Exercises client services outside gameplay: localization, the recorded analytics calls, the
 * session log file, the back key, the Server command queue and ServerProp's Once reader. Most
 * tests run inside a GameRun so the scene, the Engine clock and the game server are available; the
 * ServerProp test uses the type directly. Subscribe and Receiver let the queue test record which
 * command types each receiver was offered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ConnectionHandling;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void ChineseTranslatesFromTheTableAndPopupsShowIt()
	{
		// With serverUp false the guest login fails, so the connection failure popup appears.
		using (var game = new GameRun(serverUp: false))
		{
			Engine.Language = SystemLanguage.Chinese;
			// Lookup ignores case and spaces, and text missing from the table comes back
			// unchanged.
			Assert.Equal("连接失败", Localization.Translate("connection failure"));
			Assert.Equal("连接失败", Localization.Translate("Connection Failure"));
			Assert.Equal("连接失败", Localization.Translate("connectionfailure"));
			Assert.Equal("no such text", Localization.Translate("no such text"));
			game.TutorialSeen();
			game.Load("MainScene");
			Assert.Equal("登录开始游戏", game.Text("GameCenterLogin/Title"));
			game.Tap("GuestLoginButton");
			Assert.True(game.Until(() => game.PopupText()?.Contains("无法连接到服务器") == true), "popup: " + game.PopupText());
			Assert.Contains("连接失败", game.PopupText());
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void LoggingInReachesTheAnalyticsStandIn()
	{
		using (var game = new GameRun())
		{
			// The shared Calls list is locked while it is cleared and later copied.
			lock (TalkingDataGA.Calls)
			{
				TalkingDataGA.Calls.Clear();
			}
			game.LoginAsGuest();
			string id = ConnectionHandler.Instance.PlayerOpts.Username;
			string[] calls;
			lock (TalkingDataGA.Calls)
			{
				calls = TalkingDataGA.Calls.ToArray();
			}
			Assert.Contains("TDGAAccount.SetAccount(" + id + ")", calls);
			Assert.Contains("TDGAAccount.SetAccountName(Scavenger)", calls);
			Assert.Contains("TDGAAccount.SetAccountType(ANONYMOUS)", calls);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheSessionLogIsWrittenUnderPersistentDataPath()
	{
		using (var game = new GameRun())
		{
			// A new process: the Logger starts with this session's data folder.
			typeof(Singleton<Logger>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			game.LoginAsGuest();
			// The expected line is the ConnectionHandler's log entry for the saved player options.
			string line = "[ConnectionHandler] Saved " + ConnectionHandler.Instance.PlayerOpts;
			var clock = Stopwatch.StartNew();
			// Polls for up to 5 seconds in 100 ms steps for a .log file under the data folder that
			// holds the line.
			while (!Logged(game.DataDir, line) && clock.Elapsed.TotalSeconds < 5)
			{
				Thread.Sleep(100);
			}
			Assert.True(Logged(game.DataDir, line), "no log file under " + game.DataDir + " with " + line);
		}
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuitting()
	{
		using (var game = new GameRun().TutorialSeen())
		{
			game.Load("MainScene");
			// Escape toggles the quit popup: open, closed, then open again; only OK sets
			// QuitRequested.
			game.Type("key escape");
			Assert.Contains("Quit game now?", game.PopupText());
			game.Type("key escape");
			Assert.Null(game.PopupText());
			game.Type("key escape");
			Assert.Contains("Quit game now?", game.PopupText());
			Assert.False(Engine.QuitRequested);
			game.Tap("OkButton");
			game.Run(0.5f);
			Assert.True(Engine.QuitRequested);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AHandledCommandLeavesTheQueueAndAnUnhandledOneExpiresAfterThirtySeconds()
	{
		using (var game = new GameRun())
		{
			var server = Singleton<Server>.Instance;
			// The first receiver handles only "handled", yet it is offered both commands as they
			// are sent.
			var first = Subscribe(server, "handled");
			server.Send(new InternalCommand("handled"));
			server.Send(new InternalCommand("unhandled"));
			Assert.Equal(new[] { "handled", "unhandled" }, first.Seen);
			// After 20 s the unhandled command is still queued, and a new receiver is offered it
			// on FixedUpdate.
			Engine.Run(20f);
			var late = Subscribe(server, null);
			server.FixedUpdate();
			Assert.Equal(new[] { "unhandled" }, late.Seen);
			// At 31 s in all, past the thirty-second limit, one FixedUpdate drops it, so the next
			// receiver is offered nothing.
			Engine.Run(11f);
			Subscribe(server, null);
			server.FixedUpdate();
			var last = Subscribe(server, null);
			server.FixedUpdate();
			Assert.Empty(last.Seen);
		}
	}

	[Fact]
	public void AServerPropOnceReaderGetsOneValueAndAfterClearWaitsForTheNext()
	{
		// Once delivers at once if the prop is ready, and otherwise only the next
		// SetValueAndReady. So 5 is delivered and 6 is not, a later Once gets 6, and after Clear
		// the reader waits for 7.
		var prop = new ServerProp<int>();
		var got = new List<int>();
		prop.Once(got.Add);
		Assert.Empty(got);
		prop.SetValueAndReady(5);
		prop.SetValueAndReady(6);
		Assert.Equal(new[] { 5 }, got);
		prop.Once(got.Add);
		Assert.Equal(new[] { 5, 6 }, got);
		prop.Clear();
		prop.Once(got.Add);
		Assert.Equal(new[] { 5, 6 }, got);
		prop.SetValueAndReady(7);
		Assert.Equal(new[] { 5, 6, 7 }, got);
	}

	/// <summary>
	/// True when a .log file in the folder contains the line; a missing folder counts as not
	/// logged.
	/// </summary>
	static bool Logged(string folder, string line)
	{
		return Directory.Exists(folder) && Directory.GetFiles(folder, "*.log").Any(f => File.ReadAllText(f).Contains(line));
	}

	static Receiver Subscribe(Server server, string handles)
	{
		var receiver = new Receiver { Handles = handles };
		server.Subscribe(receiver);
		return receiver;
	}

	class Receiver : ICommandReceiver
	{
		public string Handles;
		public readonly List<string> Seen = new List<string>();

		/// <summary>
		/// Records every offered command and reports it handled only when its type equals Handles;
		/// with Handles null, no named command is handled.
		/// </summary>
		public bool Receive(Command command)
		{
			Seen.Add(command.Type);
			return command.Type == Handles;
		}
	}
}
