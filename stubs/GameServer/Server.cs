// Plain stand-in for the game's server (the real server is not rebuilt): sockets, sessions,
// login and the command table. It speaks the wire format of stubs/Sfs2X (Sfs2X.Bitswarm.Protocol).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Sfs2X.Bitswarm;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>
	/// Answers one extension request. args is the request's params; answers go out through
	/// Server.Send. Handlers run one at a time, holding the server's lock.
	/// </summary>
	public delegate void RequestHandler(Session session, ISFSObject args);

	/// <summary>
	/// One client connection; logged in while Player is set. Its Id is also the user id.
	/// </summary>
	public class Session
	{
		internal TcpClient Client;
		internal NetworkStream Stream;
		internal readonly object WriteLock = new object();

		public int Id { get; internal set; }

		public Player Player { get; internal set; }

		/// <summary>The user variables the client holds on MySelf.</summary>
		public ISFSObject Variables { get; } = SFSObject.NewInstance();

		public List<GameRoom> Rooms { get; } = new List<GameRoom>();

		public override string ToString() => "#" + Id + (Player != null ? " " + Player.Name : "");
	}

	public class GameRoom
	{
		public int Id;
		public string Name;
		public bool IsGame;
		public ISFSObject Variables = SFSObject.NewInstance();
		public List<Session> Members = new List<Session>();
	}

	/// <summary>
	/// The server: Start(port) listens on 127.0.0.1 (port 0 picks a free one) and returns the
	/// bound port; Stop() closes every connection. Requests are dispatched through a table of
	/// handlers by cmd; the battle part registers its own in RegisterBattleHandlers (a partial
	/// method in another file) or through On(cmd, handler). Unknown cmds are logged and ignored.
	/// </summary>
	public partial class Server
	{
		private readonly Dictionary<string, RequestHandler> handlers = new Dictionary<string, RequestHandler>();
		private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		private readonly List<Session> sessions = new List<Session>();
		private readonly object gate = new object();
		private TcpListener listener;
		private int nextSessionId;
		private int nextRoomId;

		public Server(Seed seed = null)
		{
			Seed = seed ?? Seed.Load();
			RegisterHandlers();
			RegisterBattleHandlers();
		}

		public Seed Seed { get; private set; }

		/// <summary>Where the one-line-per-message log goes; null silences it.</summary>
		public TextWriter Output { get; set; } = Console.Out;

		public int Port { get; private set; }

		public Random Random { get; } = new Random();

		/// <summary>Raised (under the server's lock) after a login and its first pushes.</summary>
		public event Action<Session> LoggedIn;

		/// <summary>Raised (under the server's lock) when a connection closes.</summary>
		public event Action<Session> SessionClosed;

		partial void RegisterBattleHandlers();

		/// <summary>
		/// Sets the handler of a cmd, replacing any earlier one.
		/// </summary>
		public void On(string cmd, RequestHandler handler)
		{
			handlers[cmd] = handler;
		}

		public int Start(int port = 0)
		{
			var l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			listener = l;
			Port = ((IPEndPoint)l.LocalEndpoint).Port;
			new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "GameServer accept" }.Start();
			Log("listening on 127.0.0.1:" + Port);
			return Port;
		}

		public void Stop()
		{
			var l = listener;
			listener = null;
			if (l == null)
			{
				return;
			}
			l.Stop();
			lock (gate)
			{
				foreach (var session in sessions.ToArray())
				{
					session.Client.Close();
				}
			}
			Log("stopped");
		}

		/// <summary>
		/// Runs action under the server's lock, as handlers run; for code outside a handler, such
		/// as a test calling JoinRoom or changing a Player.
		/// </summary>
		public void Invoke(Action action)
		{
			lock (gate)
			{
				action();
			}
		}

		/// <summary>
		/// Runs action under the server's lock after delayMs, unless the server has stopped.
		/// </summary>
		public void Schedule(int delayMs, Action action)
		{
			var l = listener;
			Task.Delay(delayMs).ContinueWith(_ =>
			{
				lock (gate)
				{
					if (listener == l && l != null)
					{
						action();
					}
				}
			});
		}

		public Session FindSession(string userName)
		{
			lock (gate)
			{
				return sessions.Find(s => s.Player != null && s.Player.Name == userName);
			}
		}

		/// <summary>
		/// The player kept under this user name, made from the seed on first use.
		/// </summary>
		public Player GetPlayer(string userName)
		{
			lock (gate)
			{
				if (!players.TryGetValue(userName, out var player))
				{
					players[userName] = player = NewPlayer(userName);
				}
				return player;
			}
		}

		/// <summary>
		/// Sends an extension response (or push) with this cmd to the session.
		/// </summary>
		public void Send(Session session, string cmd, ISFSObject args, GameRoom room = null)
		{
			var payload = SFSObject.NewInstance();
			payload.PutUtfString(Protocol.KeyCmd, cmd);
			payload.PutSFSObject(Protocol.KeyParams, args ?? SFSObject.NewInstance());
			payload.PutInt(Protocol.KeyRoom, room != null ? room.Id : -1);
			Log(session, "< " + cmd + " " + payload.GetSFSObject(Protocol.KeyParams).GetDump(false));
			Write(session, Protocol.Extension, payload);
		}

		/// <summary>
		/// Sets user variables (a NULL value removes one) and pushes them to the session's MySelf.
		/// </summary>
		public void SetUserVariables(Session session, ISFSObject vars)
		{
			foreach (var key in vars.GetKeys())
			{
				session.Variables.Put(key, vars.GetData(key));
				if (vars.IsNull(key))
				{
					session.Variables.RemoveElement(key);
				}
			}
			var payload = SFSObject.NewInstance();
			payload.PutInt(Protocol.KeyUser, session.Id);
			payload.PutSFSObject(Protocol.KeyUserVars, vars);
			Log(session, "< user variables " + vars.GetDump(false));
			Write(session, Protocol.UserVariables, payload);
		}

		public GameRoom CreateRoom(string name, bool isGame, ISFSObject vars = null)
		{
			return new GameRoom { Id = Interlocked.Increment(ref nextRoomId), Name = name, IsGame = isGame, Variables = vars ?? SFSObject.NewInstance() };
		}

		/// <summary>
		/// Puts the session in the room; its client gets the room in JoinedRooms (ROOM_JOIN).
		/// </summary>
		public void JoinRoom(Session session, GameRoom room)
		{
			room.Members.Add(session);
			session.Rooms.Add(room);
			var payload = SFSObject.NewInstance();
			payload.PutInt(Protocol.KeyRoom, room.Id);
			payload.PutUtfString(Protocol.KeyRoomName, room.Name);
			payload.PutBool(Protocol.KeyIsGame, room.IsGame);
			payload.PutSFSObject(Protocol.KeyRoomVars, room.Variables);
			Log(session, "< room join " + room.Name + " " + room.Variables.GetDump(false));
			Write(session, Protocol.RoomJoin, payload);
		}

		public void LeaveRoom(Session session, GameRoom room)
		{
			room.Members.Remove(session);
			session.Rooms.Remove(room);
			var payload = SFSObject.NewInstance();
			payload.PutInt(Protocol.KeyRoom, room.Id);
			Log(session, "< room leave " + room.Name);
			Write(session, Protocol.RoomLeave, payload);
		}

		public void SetRoomVariables(GameRoom room, ISFSObject vars)
		{
			foreach (var key in vars.GetKeys())
			{
				room.Variables.Put(key, vars.GetData(key));
			}
			var payload = SFSObject.NewInstance();
			payload.PutInt(Protocol.KeyRoom, room.Id);
			payload.PutSFSObject(Protocol.KeyRoomVars, vars);
			foreach (var member in room.Members.ToArray())
			{
				Log(member, "< room variables " + room.Name + " " + vars.GetDump(false));
				Write(member, Protocol.RoomVariables, payload);
			}
		}

		public void Log(string line)
		{
			var output = Output;
			if (output != null)
			{
				lock (output)
				{
					output.WriteLine(line);
					output.Flush();
				}
			}
		}

		public void Log(Session session, string line) => Log("[" + session + "] " + line);

		private void Write(Session session, short action, ISFSObject payload)
		{
			try
			{
				lock (session.WriteLock)
				{
					Protocol.WriteFrame(session.Stream, Protocol.NewMessage(action, payload));
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				session.Client.Close();
			}
		}

		private void AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = l.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				client.NoDelay = true;
				var session = new Session { Client = client, Stream = client.GetStream() };
				lock (gate)
				{
					session.Id = ++nextSessionId;
					sessions.Add(session);
				}
				new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "GameServer session " + session.Id }.Start();
			}
		}

		private void ReadLoop(Session session)
		{
			Log(session, "connected");
			try
			{
				ISFSObject message;
				while ((message = Protocol.ReadFrame(session.Stream)) != null)
				{
					lock (gate)
					{
						Handle(session, message);
					}
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				// A reset or closed socket, or a frame that does not decode: the session ends.
			}
			session.Client.Close();
			lock (gate)
			{
				sessions.Remove(session);
				foreach (var room in session.Rooms.ToArray())
				{
					room.Members.Remove(session);
				}
				SessionClosed?.Invoke(session);
			}
			Log(session, "disconnected");
		}

		private void Handle(Session session, ISFSObject message)
		{
			var p = message.GetSFSObject(Protocol.KeyPayload) ?? SFSObject.NewInstance();
			switch (message.GetShort(Protocol.KeyAction))
			{
				case Protocol.Login:
					HandleLogin(session, p);
					break;
				case Protocol.Logout:
					Log(session, "> logout");
					foreach (var room in session.Rooms.ToArray())
					{
						room.Members.Remove(session);
					}
					session.Rooms.Clear();
					session.Player = null;
					Write(session, Protocol.Logout, SFSObject.NewInstance());
					break;
				case Protocol.Extension:
					string cmd = p.GetUtfString(Protocol.KeyCmd);
					var args = p.GetSFSObject(Protocol.KeyParams) ?? SFSObject.NewInstance();
					Log(session, "> " + cmd + " " + args.GetDump(false));
					if (session.Player == null)
					{
						Log(session, "  ignored: not logged in");
					}
					else if (!handlers.TryGetValue(cmd ?? string.Empty, out var handler))
					{
						Log(session, "  ignored: no handler for " + cmd);
					}
					else
					{
						try
						{
							handler(session, args);
						}
						catch (Exception e)
						{
							Log(session, "  handler of " + cmd + " failed: " + e);
						}
					}
					break;
				default:
					Log(session, "  ignored: unknown action " + message.GetDump(false));
					break;
			}
		}

		private void HandleLogin(Session session, ISFSObject p)
		{
			string zone = p.GetUtfString(Protocol.KeyZone);
			string name = (p.GetUtfString(Protocol.KeyUserName) ?? string.Empty).Trim();
			var loginParams = p.GetSFSObject(Protocol.KeyParams) ?? SFSObject.NewInstance();
			Log(session, "> login zone=" + zone + " user=" + name + " " + loginParams.GetDump(false));
			// The same user logging in again on its session (after a resumed connection) is accepted.
			if (session.Player != null && session.Player.Name != name)
			{
				LoginError(session, "Already logged in", 6);
				return;
			}
			if (zone != Seed.Zone)
			{
				LoginError(session, "Zone " + zone + " does not exist", 2);
				return;
			}
			if (name.Length == 0)
			{
				LoginError(session, "The user name is empty", 3);
				return;
			}
			var player = GetPlayer(name);
			var older = sessions.Find(s => s != session && s.Player == player);
			if (older != null)
			{
				Log(older, "closed: the same user logged in again");
				older.Client.Close();
			}
			string alias = loginParams.GetUtfString("alias");
			if (!string.IsNullOrEmpty(alias))
			{
				player.Alias = alias;
			}
			session.Player = player;
			session.Variables.PutUtfString("alias", player.Alias);
			session.Variables.PutUtfString("portrait", player.Portrait);

			var ok = SFSObject.NewInstance();
			ok.PutBool(Protocol.KeyOk, true);
			ok.PutUtfString(Protocol.KeyUserName, name);
			ok.PutInt(Protocol.KeyUserId, session.Id);
			ok.PutSFSObject(Protocol.KeyUserVars, session.Variables);
			ok.PutSFSObject(Protocol.KeyParams, SFSObject.NewInstance());
			Log(session, "< login ok id=" + session.Id + " " + session.Variables.GetDump(false));
			Write(session, Protocol.Login, ok);
			PushAfterLogin(session);
			LoggedIn?.Invoke(session);
		}

		private void LoginError(Session session, string message, short code)
		{
			var error = SFSObject.NewInstance();
			error.PutBool(Protocol.KeyOk, false);
			error.PutUtfString(Protocol.KeyErrorMessage, message);
			error.PutShort(Protocol.KeyErrorCode, code);
			Log(session, "< login error " + code + ": " + message);
			Write(session, Protocol.Login, error);
		}
	}
}
