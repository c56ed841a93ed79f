/*
 * Connection-handling state that logs in with a generated identity once the server connection
 * exists, then routes the login result to the logged or the failed state. Saved player options
 * from PlayerPrefs replace the handler's current ones when present.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
using ConnectionHandling;

namespace ConnectionHandling
{
public class ConnectedServer_GenID : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// Once connected, login is requested
		PlayerOpts playerOpts = Singleton<ConnectionHandler>.Instance.GetPlayerOptsFromPlayerPrefs();
		// If there's playeropts saved, reuse them
		if( playerOpts != null )
		{
			Singleton<ConnectionHandler>.Instance.PlayerOpts = playerOpts;
		}

		playerOpts = Singleton<ConnectionHandler>.Instance.PlayerOpts;

		// The login is sent with isGameCenter false, and its answer arrives later as an
		// Evt_LoginResult in OnEvent.
		Singleton<Server>.Instance.Login( playerOpts.Username, playerOpts.Alias, isGameCenter: false );
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);

		var evt = e as Evt_LoginResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				GoToState( typeof(LoggedServer_GenID) );
			}
			else
			{
				// The failed event is passed on so the failure state can show its reason.
				GoToState( typeof(ServerFailed_GenID), evt );
			}
			return;
		}

	}
}
}
