using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ConnectionHandling;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// One game session for a test: a fresh stand-in engine, fresh game singletons, the server stand-in
/// on a free loopback port and a data folder of its own; scenes come from the start's scene builder.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly GameServer.Server GameServer = new GameServer.Server { Output = null };
	public readonly int Port;
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public GameRun(bool serverUp = true)
	{
		Engine.Reset();
		ResetSingletons();
		Port = serverUp ? GameServer.Start(0) : FreePort();
		Scenes.Setup(new Settings { Host = "127.0.0.1", Port = Port, DataPath = DataDir, Speed = 20f });
	}

	/// <summary>Marks the intro movie as seen, so boot goes to MainScene.</summary>
	public GameRun TutorialSeen()
	{
		Singleton<TipsService>.Instance.Tutorial_Shown();
		return this;
	}

	public void Load(string scene)
	{
		Engine.LoadScene(scene);
		Run(0.2f);
	}

	/// <summary>Runs the frame loop, paced so the server's answers keep up.</summary>
	public void Run(float seconds)
	{
		Driver.Advance(seconds);
	}

	public bool Until(Func<bool> condition, float maxSeconds = 30f)
	{
		for (float t = 0; t < maxSeconds; t += 0.1f)
		{
			if (condition())
			{
				return true;
			}
			Run(0.1f);
		}
		return condition();
	}

	public GameObject Find(string path)
	{
		var go = Engine.FindByPath(path);
		Assert.True(go != null, path + " not found");
		return go;
	}

	public void Tap(string path)
	{
		Assert.True(Engine.Tap(Find(path)), path + " took no tap");
		Run(0.2f);
	}

	public T Get<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static bool Online
	{
		get { return ConnectionHandler.Instance.IsOnline; }
	}

	/// <summary>MainScene, then the guest login, until online with the inventory fetched.</summary>
	public GameRun LoginAsGuest()
	{
		TutorialSeen();
		Load("MainScene");
		Tap("GuestLoginButton");
		Assert.True(Until(() => Online && Singleton<ItemsService>.Instance.InventoryInited.IsReady), "not online");
		return this;
	}

	/// <summary>The text of the popup on screen, or null.</summary>
	public string PopupText()
	{
		var popup = Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<PopupWithButtons>()).FirstOrDefault(p => p != null);
		return popup == null ? null : string.Join(" | ", popup.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
	}

	public void AssertNoExceptions()
	{
		Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
	}

	public void Dispose()
	{
		Singleton<Server>.Instance.Disconnect();
		GameServer.Stop();
		Engine.Reset();
		try
		{
			Directory.Delete(DataDir, true);
		}
		catch (IOException)
		{
		}
	}

	/// <summary>Every game singleton but the Logger starts anew, as in a new process.</summary>
	static void ResetSingletons()
	{
		if (typeof(Singleton<Server>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) != null)
		{
			Singleton<Server>.Instance.Disconnect();
		}
		foreach (var type in typeof(Server).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType
			&& t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>) && t != typeof(Logger)))
		{
			type.BaseType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		BattleHat.ClearSettings();
	}

	static int FreePort()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
