// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Bitswarm;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	/// <summary>
	/// Client connection to the game server over a TCP socket. The socket is read on a background
	/// thread; what arrives waits in a queue until ProcessEvents, which updates MySelf and
	/// JoinedRooms and calls the listeners on the caller's thread.
	/// </summary>
	public class SmartFox
	{
		private class Connection
		{
			public TcpClient Client;
			public NetworkStream Stream;
			public volatile bool Manual;
			public readonly object WriteLock = new object();
		}

		private const int ReconnectionSeconds = 5;
		private const int RetryInterval = 250;

		private readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
		private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		private readonly List<Room> joinedRooms = new List<Room>();
		private readonly object sync = new object();
		private Connection connection;
		private volatile bool isConnected;
		private volatile bool isConnecting;

		public SmartFox() : this(false)
		{
		}

		public SmartFox(bool debug)
		{
			Debug = debug;
		}

		/// <summary>
		/// When true, the connection's log lines are written to the console.
		/// </summary>
		public bool Debug { get; set; }

		/// <summary>
		/// Kept for the API's shape; there is no HTTP tunnel, only the socket.
		/// </summary>
		public bool UseBlueBox { get; set; }

		/// <summary>
		/// Milliseconds a connect attempt may take before CONNECTION reports a failure.
		/// </summary>
		public int ConnectTimeout { get; set; } = 10000;

		public string Version => "1.0-project";

		public bool IsConnected => isConnected;

		public bool IsConnecting => isConnecting;

		/// <summary>
		/// The logged-in user, or null before LOGIN and after LOGOUT or a lost connection.
		/// </summary>
		public User MySelf { get; private set; }

		/// <summary>
		/// A copy of the rooms the server has put this user in.
		/// </summary>
		public List<Room> JoinedRooms => new List<Room>(joinedRooms);

		public Room GetRoomById(int id) => joinedRooms.Find(r => r.Id == id);

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!listeners.TryGetValue(eventType, out var list))
			{
				listeners[eventType] = list = new List<EventListenerDelegate>();
			}
			if (!list.Contains(listener))
			{
				list.Add(listener);
			}
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			if (listeners.TryGetValue(eventType, out var list))
			{
				list.Remove(listener);
			}
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}

		public void Connect(ConfigData config)
		{
			Debug = Debug || config.Debug;
			UseBlueBox = config.UseBlueBox;
			ConnectTimeout = config.ConnectTimeout;
			Connect(config.Host, config.Port);
		}

		/// <summary>
		/// Starts connecting on a background thread; CONNECTION reports the outcome.
		/// </summary>
		public void Connect(string host, int port)
		{
			if (isConnected || isConnecting)
			{
				Log(LogLevel.WARN, "Connect ignored: already connected or connecting");
				return;
			}
			isConnecting = true;
			var conn = new Connection { Client = new TcpClient { NoDelay = true } };
			lock (sync)
			{
				connection = conn;
			}
			var thread = new Thread(() => Run(conn, host, port)) { IsBackground = true, Name = "SmartFox socket" };
			thread.Start();
		}

		/// <summary>
		/// Closes the socket. Listeners still registered get CONNECTION_LOST with reason "manual".
		/// </summary>
		public void Disconnect()
		{
			Connection conn;
			lock (sync)
			{
				conn = connection;
				connection = null;
			}
			isConnecting = false;
			isConnected = false;
			if (conn == null)
			{
				return;
			}
			conn.Manual = true;
			conn.Client.Close();
			ClearSession();
			pending.Enqueue(() => Dispatch(SFSEvent.CONNECTION_LOST, "reason", "manual"));
		}

		/// <summary>
		/// Writes the request to the socket. Without a connection the request is dropped.
		/// </summary>
		public void Send(IRequest request)
		{
			var conn = connection;
			if (conn == null || !isConnected)
			{
				Log(LogLevel.WARN, "Not connected: request " + request.GetType().Name + " dropped");
				return;
			}
			try
			{
				lock (conn.WriteLock)
				{
					Protocol.WriteFrame(conn.Stream, Protocol.NewMessage(request.Id, request.Message));
				}
			}
			catch (Exception e)
			{
				// Closing makes the reading thread report CONNECTION_LOST.
				Log(LogLevel.WARN, "Send failed: " + e.Message);
				conn.Client.Close();
			}
		}

		/// <summary>
		/// Delivers every queued event to its listeners, on the calling thread.
		/// </summary>
		public void ProcessEvents()
		{
			while (pending.TryDequeue(out var action))
			{
				action();
			}
		}

		private void Run(Connection conn, string host, int port)
		{
			try
			{
				conn.Stream = Open(conn.Client, host, port, ConnectTimeout);
			}
			catch (Exception e)
			{
				conn.Client.Close();
				string message = MessageOf(e);
				lock (sync)
				{
					if (connection == conn)
					{
						isConnecting = false;
					}
				}
				Enqueue(conn, () =>
				{
					connection = null;
					Log(LogLevel.INFO, "Connection failed: " + message);
					Dispatch(SFSEvent.CONNECTION, "success", false, "errorMessage", message);
				});
				return;
			}
			lock (sync)
			{
				if (connection != conn)
				{
					conn.Client.Close();
					return;
				}
				isConnected = true;
				isConnecting = false;
			}
			Enqueue(conn, () => Dispatch(SFSEvent.CONNECTION, "success", true));

			do
			{
				try
				{
					ISFSObject message;
					while ((message = Protocol.ReadFrame(conn.Stream)) != null)
					{
						var m = message;
						Enqueue(conn, () => HandleMessage(m));
					}
				}
				catch (Exception e)
				{
					if (!conn.Manual)
					{
						Log(LogLevel.INFO, "Socket read ended: " + e.Message);
					}
				}
				conn.Client.Close();
				if (conn.Manual)
				{
					return;
				}
				lock (sync)
				{
					if (connection == conn)
					{
						isConnected = false;
					}
				}
			}
			while (Reconnect(conn, host, port));
			Enqueue(conn, () =>
			{
				connection = null;
				ClearSession();
				Dispatch(SFSEvent.CONNECTION_LOST, "reason", "unknown");
			});
		}

		private static NetworkStream Open(TcpClient client, string host, int port, int timeout)
		{
			if (!client.ConnectAsync(host, port).Wait(timeout))
			{
				throw new TimeoutException("Connection timed out after " + timeout + " ms");
			}
			return client.GetStream();
		}

		/// <summary>
		/// The reason of a failed Open: Wait wraps the socket's own error.
		/// </summary>
		private static string MessageOf(Exception e)
		{
			return (e is AggregateException ae && ae.InnerException != null ? ae.InnerException : e).Message;
		}

		/// <summary>
		/// After the socket ended without Disconnect: CONNECTION_RETRY, then new sockets to the same
		/// address until one connects (CONNECTION_RESUME, true) or ReconnectionSeconds of wall clock
		/// pass or Disconnect is called (false). The server sees a new connection, so the game logs in again.
		/// </summary>
		private bool Reconnect(Connection conn, string host, int port)
		{
			Enqueue(conn, () => Dispatch(SFSEvent.CONNECTION_RETRY));
			var deadline = DateTime.UtcNow.AddSeconds(ReconnectionSeconds);
			while (!conn.Manual && DateTime.UtcNow < deadline)
			{
				var client = new TcpClient { NoDelay = true };
				try
				{
					var stream = Open(client, host, port, Math.Max(1, (int)(deadline - DateTime.UtcNow).TotalMilliseconds));
					lock (sync)
					{
						if (connection != conn)
						{
							client.Close();
							return false;
						}
						conn.Client = client;
						conn.Stream = stream;
						isConnected = true;
					}
					Log(LogLevel.INFO, "Connection resumed");
					Enqueue(conn, () => Dispatch(SFSEvent.CONNECTION_RESUME));
					return true;
				}
				catch (Exception e)
				{
					client.Close();
					Log(LogLevel.INFO, "Reconnection failed: " + MessageOf(e));
					Thread.Sleep(RetryInterval);
				}
			}
			return false;
		}

		/// <summary>
		/// Queues work for ProcessEvents, dropped if that connection is no longer the current one.
		/// </summary>
		private void Enqueue(Connection conn, Action action)
		{
			pending.Enqueue(() =>
			{
				if (connection == conn)
				{
					action();
				}
			});
		}

		private void ClearSession()
		{
			MySelf = null;
			joinedRooms.Clear();
		}

		private void HandleMessage(ISFSObject message)
		{
			var p = message.GetSFSObject(Protocol.KeyPayload);
			switch (message.GetShort(Protocol.KeyAction))
			{
				case Protocol.Login:
					if (p.GetBool(Protocol.KeyOk))
					{
						var user = new SFSUser(p.GetInt(Protocol.KeyUserId), p.GetUtfString(Protocol.KeyUserName), true);
						ApplyVariables(p.GetSFSObject(Protocol.KeyUserVars), (n, v) => user.SetVariable(new SFSUserVariable(n, v)));
						MySelf = user;
						Dispatch(SFSEvent.LOGIN, "user", user, "data", p.GetSFSObject(Protocol.KeyParams) ?? SFSObject.NewInstance());
					}
					else
					{
						Dispatch(SFSEvent.LOGIN_ERROR, "errorMessage", p.GetUtfString(Protocol.KeyErrorMessage), "errorCode", p.GetShort(Protocol.KeyErrorCode));
					}
					break;
				case Protocol.Logout:
					ClearSession();
					Dispatch(SFSEvent.LOGOUT);
					break;
				case Protocol.Extension:
					var room = GetRoomById(p.GetInt(Protocol.KeyRoom));
					var args = new Dictionary<string, object>
					{
						{ "cmd", p.GetUtfString(Protocol.KeyCmd) },
						{ "params", p.GetSFSObject(Protocol.KeyParams) ?? SFSObject.NewInstance() }
					};
					if (room != null)
					{
						args["room"] = room;
					}
					Dispatch(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, args));
					break;
				case Protocol.UserVariables:
					var me = MySelf;
					if (me != null && me.Id == p.GetInt(Protocol.KeyUser))
					{
						var changed = ApplyVariables(p.GetSFSObject(Protocol.KeyUserVars), (n, v) => me.SetVariable(new SFSUserVariable(n, v)));
						Dispatch(SFSEvent.USER_VARIABLES_UPDATE, "user", me, "changedVars", changed);
					}
					break;
				case Protocol.RoomJoin:
					var joined = new SFSRoom(p.GetInt(Protocol.KeyRoom), p.GetUtfString(Protocol.KeyRoomName), p.GetBool(Protocol.KeyIsGame)) { IsJoined = true };
					ApplyVariables(p.GetSFSObject(Protocol.KeyRoomVars), (n, v) => joined.SetVariable(new SFSRoomVariable(n, v)));
					joinedRooms.RemoveAll(r => r.Id == joined.Id);
					joinedRooms.Add(joined);
					Dispatch(SFSEvent.ROOM_JOIN, "room", joined);
					break;
				case Protocol.RoomLeave:
					var left = GetRoomById(p.GetInt(Protocol.KeyRoom));
					if (left != null)
					{
						joinedRooms.Remove(left);
						((SFSRoom)left).IsJoined = false;
						Dispatch(SFSEvent.USER_EXIT_ROOM, "user", MySelf, "room", left);
					}
					break;
				case Protocol.RoomVariables:
					var target = GetRoomById(p.GetInt(Protocol.KeyRoom));
					if (target != null)
					{
						var changed = ApplyVariables(p.GetSFSObject(Protocol.KeyRoomVars), (n, v) => target.SetVariable(new SFSRoomVariable(n, v)));
						Dispatch(SFSEvent.ROOM_VARIABLES_UPDATE, "room", target, "changedVars", changed);
					}
					break;
				default:
					Log(LogLevel.WARN, "Unknown message: " + message.GetDump(false));
					break;
			}
		}

		private static List<string> ApplyVariables(ISFSObject vars, Action<string, object> set)
		{
			var changed = new List<string>();
			if (vars != null)
			{
				foreach (var name in vars.GetKeys())
				{
					set(name, vars.GetData(name).Data);
					changed.Add(name);
				}
			}
			return changed;
		}

		private void Dispatch(string type, params object[] keyValues)
		{
			var args = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				args[(string)keyValues[i]] = keyValues[i + 1];
			}
			Dispatch(new SFSEvent(type, args));
		}

		private void Dispatch(BaseEvent evt)
		{
			Log(LogLevel.DEBUG, "Event " + evt);
			if (listeners.TryGetValue(evt.Type, out var list))
			{
				foreach (var listener in list.ToArray())
				{
					listener(evt);
				}
			}
		}

		private void Log(LogLevel level, string message)
		{
			if (Debug)
			{
				Console.WriteLine("[SFS2X " + level + "] " + message);
			}
		}
	}
}
