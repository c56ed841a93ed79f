using UnityEngine;

using Sfs2X.Entities.Data;
using ConnectionHandling;

namespace ConnectionHandling
{
// This class shouldn't be used in other states because it kind of "erases" what was being done before
public class NotConnectedServer_NotLoggedGC : HandlerState
{
	/// <summary>
	/// Starts from scratch: any existing connection is dropped before deciding how to log in.
	/// </summary>
	public override void OnEnter (FSMState previousState, object data = null)
	{
		// do not remove this line. Server is a singleton that needs to be initialized.
		// it requires the singletons to be initout at this step.
		Singleton<Server>.Instance.Disconnect();

		// If there are saved player options, connect to the server
		PlayerOpts playerOpts = Singleton<ConnectionHandler>.Instance.GetPlayerOptsFromPlayerPrefs();
		// Without saved options no connection is opened here, so only the Game Center result can
		// move this state on.
		if (playerOpts != null)
		{
			Singleton<Logger>.Instance.Log( LogTag.ConnectionHandler, "Found saved " + playerOpts.ToString() );
			
			ServerOpts serverOpts = null;
			serverOpts = Singleton<ConnectionHandler>.Instance.ServerOpts;
			// The connection and the Game Center request run together; whichever result arrives
			// first picks the next state.
			Singleton<Server>.Instance.Connect( serverOpts.ServerIP, serverOpts.ServerPort );
		}

		// then "ask" conection handler to make a Game Center Login
		Singleton<ConnectionHandler>.Instance.PushGCLoginEvent();

		Singleton<ConnectionHandler>.Instance.ShowConnectingPopup();
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent (e);

		var evt = e as Evt_GCResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				// OK: propagate to logged gc
				GoToState( typeof(NotConnectedServer_LoggedGC) );
			}
			else
			{
				// The failed event is passed on so GCFailed can read its error code.
				GoToState( typeof(GCFailed), e );

			}
		}

		var evtConn = e as Evt_ConnectResult;
		if( evtConn != null )
		{
			if( evtConn.Success )
			{
				GoToState( typeof(ConnectedServer_NotLoggedGC ) );
			}
			else
			{
				GoToState( typeof(ServerFailed_GC), evtConn );
			}
		}
	}
}
}
