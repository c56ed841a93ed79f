using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class ConnectedServer_LoggedGC : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// If I'm connected and logged, it means I'm logged BY Game Center
		PlayerOpts pOpts = Singleton<ConnectionHandler>.Instance.PlayerOpts;
		// The login flag comes from the stored options rather than being assumed true.
		Singleton<Server>.Instance.Login( pOpts.Username, pOpts.Alias, pOpts.IsGameCenter );
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);

		// We may login without game center
		var evt = e as Evt_LoginResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				// All is fine
				GoToState( typeof(LoggedServer_LoggedGC) );
			}
			else
			{
				GoToState( typeof(ServerFailed_GC), evt );
			}
		}

		// Connection can be lost any time
		var connLost = e as Evt_ConnectionLost;
		if( connLost != null )
		{
			GoToState( typeof(ServerFailed_GC), connLost );
		}
	}

	public override void OnExit(FSMState nextState)
	{
		base.OnExit (nextState);
		// Hidden on every exit, whether login succeeded or failed.
		Singleton<ConnectionHandler>.Instance.HideConnectingPopup();
	}
}
}
