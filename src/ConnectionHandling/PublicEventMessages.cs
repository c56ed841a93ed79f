/*
 * Event classes that the connection-handling states receive in OnEvent and tell apart with
 * as-casts. Each one carries read-only data set in its constructor: enable flags, Game Center and
 * server results, connection loss or issues, scene loads, and the existing-account answer.
 */
using UnityEngine;

using System.Collections.Generic;
using SFS = Sfs2X;
using SFSData = Sfs2X.Entities.Data;

namespace ConnectionHandling
{
public class Evt_Enable : FSMEvent
{
	/// <summary>
	/// useGamecenter defaults to false, and GCFailed switches back to generated-ID login only when
	/// enabled is true and useGamecenter is false.
	/// </summary>
	public Evt_Enable( bool enabled , bool useGamecenter = false)
	{
		Enabled = enabled;
		UseGameCenter = useGamecenter;
	}
	
	public bool Enabled {get; private set;}
	public bool UseGameCenter {get; private set;}
	
}

public class Evt_GCResult : FSMEvent
{
	public readonly bool Success;
	public readonly ISN_Result Result;

	public Evt_GCResult( ISN_Result r)
	{
		Result = r;
		// Success copies the result's IsSucceeded at construction time.
		Success = r.IsSucceeded;
	}

	/// <summary>
	/// Without a result the event counts as a success with a null Result, so Result.Error is read
	/// only for failed events, as the states here do.
	/// </summary>
	public Evt_GCResult()
	{
		Result = null;
		Success = true;
	}
}

public class Evt_ConnectResult : FSMEvent
{
	public readonly bool Success;
	public readonly string Error;

	public Evt_ConnectResult( Dictionary<string, object> p )
	{
		// The dictionary must hold a bool under "success"; a missing key throws
		// KeyNotFoundException, and a non-bool value throws InvalidCastException.
		Success = (bool) p["success"];

		// errorMessage is optional, and Error stays null when it is absent.
		if( p.ContainsKey("errorMessage") )
		{
			Error = (string) p["errorMessage"];
		}
	}
}

public class Evt_ConnectionLost : FSMEvent
{
	public readonly string Error;
	public Evt_ConnectionLost( string error )
	{
		Error = error;
	}
}


// Server Login Result
public class Evt_LoginResult : FSMEvent
{

	public readonly bool 	Success;
	public readonly string 	Error;
	public readonly short 	ErrorCode;

	/// <summary>
	/// The defaults leave Error null and ErrorCode at -1.
	/// </summary>
	public Evt_LoginResult( bool result, string error = null, short errorCode = -1 )
	{
		Success = result;
		Error = error;
		ErrorCode = errorCode;
	}
}

public class Evt_LoggedOut : FSMEvent
{
}

public class Evt_ConnectionNotification : FSMEvent
{
	public readonly bool ConnectionIssues;

	/// <summary>
	/// The default true marks issues, and GenConnectionResumed passes false.
	/// </summary>
	public Evt_ConnectionNotification(bool connectionIssues = true)
	{
		ConnectionIssues = connectionIssues;
	}

	public static Evt_ConnectionNotification GenConnectionIssues()
	{
		return new Evt_ConnectionNotification();
	}

	public static Evt_ConnectionNotification GenConnectionResumed()
	{
		return new Evt_ConnectionNotification(false);
	}
}

public class Evt_SceneLoaded : FSMEvent
{
	public readonly string SceneName;

	public Evt_SceneLoaded( string sceneName )
	{
		SceneName = sceneName;
	}
}

public class Evt_ExistingAccount : FSMEvent
{
	public readonly bool HasExistingAccount;

	public Evt_ExistingAccount( bool hasExistingAccount )
	{
		HasExistingAccount = hasExistingAccount;
	}
}
}
