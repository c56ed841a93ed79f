// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections.Generic;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public BaseEvent(string type, Dictionary<string, object> args = null)
		{
			Type = type;
			Params = args ?? new Dictionary<string, object>();
		}

		public string Type { get; private set; }

		public Dictionary<string, object> Params { get; private set; }

		public override string ToString() => string.Format("[{0} {1}]", Type, string.Join(", ", Params));
	}

	/// <summary>
	/// Event types that SmartFox raises, with the Params keys each one carries.
	/// </summary>
	public class SFSEvent : BaseEvent
	{
		/// <summary>success: bool; errorMessage: string when it failed.</summary>
		public const string CONNECTION = "connection";
		/// <summary>reason: string ("manual" after Disconnect, "unknown" when the socket closed).</summary>
		public const string CONNECTION_LOST = "connectionLost";
		public const string CONNECTION_RETRY = "connectionRetry";
		public const string CONNECTION_RESUME = "connectionResume";
		public const string CONFIG_LOAD_SUCCESS = "configLoadSuccess";
		public const string CONFIG_LOAD_FAILURE = "configLoadFailure";
		/// <summary>user: User; data: ISFSObject.</summary>
		public const string LOGIN = "login";
		/// <summary>errorMessage: string; errorCode: short.</summary>
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		/// <summary>cmd: string; params: ISFSObject (an SFSObject); room: Room when the server names one.</summary>
		public const string EXTENSION_RESPONSE = "extensionResponse";
		/// <summary>user: User; changedVars: List&lt;string&gt;.</summary>
		public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
		/// <summary>room: Room; changedVars: List&lt;string&gt;.</summary>
		public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
		/// <summary>room: Room.</summary>
		public const string ROOM_JOIN = "roomJoin";
		/// <summary>user: User; room: Room.</summary>
		public const string USER_ENTER_ROOM = "userEnterRoom";
		/// <summary>user: User; room: Room (raised for MySelf when the server takes it out of a room).</summary>
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string PING_PONG = "pingPong";

		public SFSEvent(string type, Dictionary<string, object> args = null) : base(type, args)
		{
		}
	}
}
