/*
 * Holds server and player options and runs the client's connection lifecycle as a state machine.
 * ConnectionHandler builds the FSM with all its states; Disabled is added first and is therefore
 * current. Every outside signal becomes an FSM event: enable and disable calls, scene loads,
 * resuming after a long pause, Game Center authentication results, server commands arriving
 * through Receive, and a changed device IP found by polling in FixedUpdate. The states call back
 * into the public helpers here for popups, the bad-connection indicator, and reading or saving the
 * player identity in PlayerPrefs.
 */
using System;
using UnityEngine;
using Sfs2X.Logging;
using Sfs2X.Core;

namespace ConnectionHandling {
	public class ServerOpts {
		public string ServerIP { get; set; }
		public int ServerPort { get; set; }
	}

	public class PlayerOpts {
		public bool IsGameCenter { get; set; }
		public string Username { get; set; }
		public string Alias { get; set; }

		public override string ToString () {
			return string.Format ("[PlayerOpts: Username={0}, Alias={1} IsGameCenter={2}]", Username, Alias, IsGameCenter);
		}
	}

	public class ConnectionHandler : Singleton<ConnectionHandler>, ICommandReceiver {
		private PlayerOpts playerOpts;
		public event Action<bool> OnlineStatusChanged;
		/// <summary>
		/// Online means logged in to the server in one of the three LoggedServer states, whatever
		/// the Game Center status.
		/// </summary>
		public bool IsOnline { get { return fsm.CurrentState.GetType() == typeof(LoggedServer_LoggedGC) || fsm.CurrentState.GetType() == typeof(LoggedServer_NotLoggedGC) || fsm.CurrentState.GetType() == typeof(LoggedServer_GenID); } }

		public ServerOpts ServerOpts { get; set; }
		public PlayerOpts PlayerOpts {
			get { return playerOpts; }
			set { playerOpts = value; }
		}

		private FSM fsm;
		private const float DISCONNECT_REALTIME = 30f; 
		/// <summary>
		/// Holds the real time of the last pause; the initializer covers a resume that arrives with
		/// no pause before it.
		/// </summary>
		private float pauseStateRealTime = Time.realtimeSinceStartup;

		private PopupWithProgress connectingPopup;

		private ISN_Result latestISNResult = null;

		public ConnectionHandler () {
			fsm = new FSM ();
			fsm.AddState(new Disabled())
				.AddState(new NotConnectedServer_NotLoggedGC())
				.AddState(new NotConnectedServer_LoggedGC())
				.AddState(new ConnectedServer_LoggedGC())
				.AddState(new LoggedServer_LoggedGC())
				.AddState(new ConnectedServer_NotLoggedGC())
				.AddState(new LoggedServer_NotLoggedGC())
				.AddState(new Limbo_GC())
				.AddState(new ServerFailed_GC())
				.AddState(new GCFailed())
				.AddState(new NotConnectedServer_GenID())
				.AddState(new ConnectedServer_GenID())
				.AddState(new LoggedServer_GenID())
				.AddState(new Limbo_GenID())
				.AddState(new ServerFailed_GenID())
				;

			// Subscribing sends server commands into Receive.
			Server.Instance.Subscribe (this);

			// IP polling starts about five seconds after construction; until then
			// checkIPAddressChangeAt stays at float.MaxValue and DetectIPChange does nothing.
			StartIPChecking ();
		}

		public void EnableWithGameCenter(bool useGameCenter) {
			fsm.ReceiveEvent (new Evt_Enable (true, useGameCenter));
		}

		public void Disable() {
			fsm.ReceiveEvent (new Evt_Enable (false, false));
		}

		public void OnLevelWasLoaded(string loadedLevelName) {
			if (fsm != null) {
				Evt_SceneLoaded e = new Evt_SceneLoaded (loadedLevelName);
				fsm.ReceiveEvent (e);
			}

		}

		public void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				pauseStateRealTime = Time.realtimeSinceStartup;
			} else {
				// Paused at 100 s and resumed at 140 s gives 40 > 30, so the FSM gets a
				// lost-connection event; a gap of exactly 30 s does not.
				if (Time.realtimeSinceStartup - pauseStateRealTime > DISCONNECT_REALTIME) {
					Logger.Instance.Log (LogTag.ConnectionHandler, "Disconnecting due to being "+DISCONNECT_REALTIME+" seconds or more away");
					Evt_ConnectionLost e = new Evt_ConnectionLost ("Timeout disconnect");
					fsm.ReceiveEvent (e);
				}
			}
		}

		private float checkIPAddressChangeAt = float.MaxValue;
		public void FixedUpdate() {
			fsm.FixedUpdate ();

			DetectIPChange ();
		}




		public void ShowConnectingPopup() {
			// At most one connecting popup exists; calls made while one is up do nothing.
			if (connectingPopup != null) {
				return;
			}

			connectingPopup = PopupShower.CreateProgressPopup ()
				.SetTitle (Localization.Translate ("Connecting to server"))
				.SetMessage (Localization.Translate ("Connecting..."))
				.Show ();
		}

		public void HideConnectingPopup() {
			if (connectingPopup == null) {
				return;
			}
			connectingPopup.Hide ();
			connectingPopup = null;
		}

		public void ShowBadConnectionIndicator() {
			// Both indicator methods look up the ConnectionIndicator by object name on each call
			// and only log an error when it is missing.
			GameObject g = GameObject.Find ("SystemScripts");
			if (g == null) {
				Logger.Instance.LogError (LogTag.ConnectionHandler, "Could not find SystemScripts!");
				return;
			}
			ConnectionIndicator c = g.GetComponent<ConnectionIndicator> ();
			if (c == null) {
				Logger.Instance.LogError (LogTag.ConnectionHandler, "Could not find ConnectionIndicator inside SystemScripts!");
				return;
			}
			c.ShowIndicator ();
		}

		public void HideBadConnectionIndicator() {
			GameObject g = GameObject.Find ("SystemScripts");
			if (g == null) {
				Logger.Instance.LogError (LogTag.ConnectionHandler, "Could not find SystemScripts!");
				return;
			}
			ConnectionIndicator c = g.GetComponent<ConnectionIndicator> ();
			if (c == null) {
				Logger.Instance.LogError (LogTag.ConnectionHandler, "Could not find ConnectionIndicator inside SystemScripts!");
				return;
			}
			c.HideIndicator ();
		}

		/// Game Center

		public void PushGCLoginEvent() {
			// The first call subscribes to Game Center and starts authentication, then waits for
			// OnGCAuthFinished; once a result is cached, later calls replay it into the FSM
			// without authenticating again.
			if (latestISNResult == null) {
				GameCenterManager.OnAuthFinished += OnGCAuthFinished;
				GameCenterManager.Init ();
			} else {
				Evt_GCResult e = new Evt_GCResult (latestISNResult);
				fsm.ReceiveEvent (e);
			}
		}


		private void OnGCAuthFinished(ISN_Result res) {
			latestISNResult = res;
			Evt_GCResult e = new Evt_GCResult (res);
			// On success, the Game Center player id becomes the username and replaces any current
			// PlayerOpts before the FSM sees the event.
			if (e.Success) {
				string id = GameCenterManager.Player.Id;
				string alias = GameCenterManager.Player.Alias;
				PlayerOpts = new PlayerOpts () { IsGameCenter = true, Username = id, Alias = alias };
				Logger.Instance.Log (LogTag.ConnectionHandler, "GC Auth Success "+PlayerOpts);
			} else {
				Logger.Instance.Log (LogTag.ConnectionHandler, "GC Auth Failed " + res.Error.Description);
			}

			fsm.ReceiveEvent (e);
		}



		public void RaiseOnlineStatusChanged() {
			if (OnlineStatusChanged != null)
				OnlineStatusChanged (IsOnline);
		}

		// All data in player prefs are based on gamecenter_logged existing or not.
		public PlayerOpts GetPlayerOptsFromPlayerPrefs() {
			// A gamecenter_logged key takes precedence over gen_id; when neither key is saved the
			// result is null.
			if (PlayerPrefs.HasKey("gamecenter_logged")) {
				return new PlayerOpts () { 
					IsGameCenter = true,
					Username = PlayerPrefs.GetString("username"),
					Alias = PlayerPrefs.GetString("alias")
				};
			} else {
				if (PlayerPrefs.HasKey("gen_id")) {
					return new PlayerOpts () { 
						IsGameCenter = false,
						Username = PlayerPrefs.GetString("gen_id"),
						Alias = PlayerPrefs.GetString("alias")
					};
				} else {
					return null;
				}
			}
		}

		public void SavePlayerOptsToPlayerPrefs() {
			// PlayerOpts must be set. The generated-id branch deletes gamecenter_logged so a later
			// GetPlayerOptsFromPlayerPrefs reads gen_id; the Game Center branch leaves any gen_id
			// in place, where it has lower precedence.
			if (this.PlayerOpts.IsGameCenter) {
				PlayerPrefs.SetInt ("gamecenter_logged", 1);
				PlayerPrefs.SetString ("username", PlayerOpts.Username );
				PlayerPrefs.SetString ("alias", PlayerOpts.Alias );
			} else {
				PlayerPrefs.DeleteKey ("gamecenter_logged");
				PlayerPrefs.SetString ("gen_id", PlayerOpts.Username);
				PlayerPrefs.SetString ("alias", PlayerOpts.Alias);
			}
			PlayerPrefs.Save();
			Logger.Instance.Log (LogTag.ConnectionHandler, "Saved " + PlayerOpts);
		}

		/// <summary>
		/// Returns false when nothing is saved, so a first run never counts as a changed user;
		/// otherwise it compares against the in-memory PlayerOpts, which must be set.
		/// </summary>
		public bool IsUsernameDifferentFromSaved() {
			
			PlayerOpts opts = GetPlayerOptsFromPlayerPrefs ();
			if (opts == null)
				return false;

			return opts.Username != this.PlayerOpts.Username;
		}

		public void GenerateId() {

			// The TalkingDataGA device id serves as the generated username and is saved with the
			// default alias.
			SaveLogUser (TalkingDataGA.GetDeviceId ());
		}

		public void SaveLogUser(string username, string alias = "Scavenger"){

			Logger.Instance.Log (LogTag.ConnectionHandler, "Generating id");
			this.PlayerOpts = new PlayerOpts () { 
				IsGameCenter = false,
				Username = username,
				Alias = alias
			};
			SavePlayerOptsToPlayerPrefs ();
		}

		/// <summary>
		/// Turns server commands into FSM events; returns true for each command type handled here
		/// and false for any other.
		/// </summary>
		public bool Receive(Command command) {
			if (command.Type == SFSEvent.CONNECTION) {
				Evt_ConnectResult e = new Evt_ConnectResult (command.Params);
				fsm.ReceiveEvent (e);
				return true;
			} else if (command.Type == SFSEvent.CONNECTION_LOST) {
				Evt_ConnectionLost e = new Evt_ConnectionLost ((string) command.Params ["reason"]);
				fsm.ReceiveEvent (e);
				return true;
			} else if (command.Type == SFSEvent.CONNECTION_RETRY) {
				fsm.ReceiveEvent (Evt_ConnectionNotification.GenConnectionIssues());
				Logger.Instance.Log (LogTag.ConnectionHandler, "SMF CONNECTION_RETRY");
				return true;
			} else if (command.Type == SFSEvent.CONNECTION_RESUME) {
				fsm.ReceiveEvent (Evt_ConnectionNotification.GenConnectionResumed());
				Logger.Instance.Log (LogTag.ConnectionHandler, "SMF CONNECTION_RESUME");
				return true;
			} else if (command.Type == SFSEvent.CONFIG_LOAD_SUCCESS) {
				Logger.Instance.Log (LogTag.ConnectionHandler, "SMF Succesfully loaded config file.");
				return true;
			} else if (command.Type == SFSEvent.CONFIG_LOAD_FAILURE) {
				Logger.Instance.Log (LogTag.ConnectionHandler, "SMF Could not load config file!");
				return true;
			} else if (command.Type == SFSEvent.LOGIN) {
				// A successful login carries no message and an error code of -1.
				Evt_LoginResult e = new Evt_LoginResult (true, null, -1);
				fsm.ReceiveEvent (e);
				return true;
			} else if (command.Type == SFSEvent.LOGOUT) {
				fsm.ReceiveEvent (new Evt_LoggedOut ());
				return true;
			} else if (command.Type == SFSEvent.LOGIN_ERROR) {
				string errorMessage = (string)command.Params["errorMessage"];
				// The error code is unboxed as short, so the parameter must hold a boxed short or
				// the cast throws.
				short errorCode = (short)command.Params["errorCode"];
				fsm.ReceiveEvent (new Evt_LoginResult (false, errorMessage, errorCode));
				return true;
			} else if (command is ExtensionCommand && ((ExtensionCommand)command).Cmd == "gamecenter_loggedin") {
				ExtensionCommand c = (ExtensionCommand)command;
				bool existingAccount = (bool)c.Params ["existingAccount"];
				if (fsm != null) {
					Evt_ExistingAccount e = new Evt_ExistingAccount (existingAccount);
					fsm.ReceiveEvent (e);
				}
				return true;
			}
			return false;
		}

		private string currentIP = null;
		private void StartIPChecking() {
			checkIPAddressChangeAt = Time.time + 5f;
		}

		private void RecordIPAddress() {
			string ip = Network.player.ipAddress;
			// The first reading only records the address; any later change sends a lost-connection
			// event, and the new address becomes the one compared against.
			if ((currentIP != null) && (currentIP != ip)) {
				Logger.Instance.Log (LogTag.ConnectionHandler, "Disconnecting because of IP change");
				Evt_ConnectionLost e = new Evt_ConnectionLost ("Timeout disconnect");
				fsm.ReceiveEvent (e);
			}
			currentIP = ip;
		}

		private void DetectIPChange() {
			// After the first check at the time set by StartIPChecking, the address is read again
			// every 2 seconds.
			if (Time.time > checkIPAddressChangeAt) {
				RecordIPAddress ();
                checkIPAddressChangeAt = Time.time + 2f;
			}
		}

	}
}
