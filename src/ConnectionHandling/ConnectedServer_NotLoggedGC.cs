/*
 * State for a server connection that exists while Game Center has not answered yet. It logs in
 * with the saved player options flagged as Game Center, then reacts either to the login result or
 * to a later Game Center result.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
using ConnectionHandling;

namespace ConnectionHandling
{
public class ConnectedServer_NotLoggedGC : HandlerState {
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// The user is logged GC
		PlayerOpts po = Singleton<ConnectionHandler>.Instance.GetPlayerOptsFromPlayerPrefs();
		// The handler's options are replaced by the saved ones before logging in with them.
		Singleton<ConnectionHandler>.Instance.PlayerOpts = po;
		Singleton<Server>.Instance.Login( po.Username, po.Alias, true );
	}
	
	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);
		
		var evt = e as Evt_LoginResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				GoToState( typeof(LoggedServer_NotLoggedGC) );
			}
			else
			{
				GoToState( typeof(ServerFailed_GC), evt );
			}
			return;
		}

		var evtGC = e as Evt_GCResult;
		if( evtGC != null )
		{
			if( evtGC.Success )
			{
				// A successful Game Center result for a user other than the saved one restarts the
				// Game Center connection. The same user goes on to ConnectedServer_LoggedGC, which
				// logs in again.
				if( Singleton<ConnectionHandler>.Instance.IsUsernameDifferentFromSaved() )
				{
					// go to NotConnected and try login as Game Center again.
					GoToState( typeof(NotConnectedServer_LoggedGC) );
				}
				else
				{
					GoToState( typeof(ConnectedServer_LoggedGC) );
				}
			}
			else
			{
				GoToState( typeof(GCFailed), e );
			}
			return;
		}

	}
}
}
