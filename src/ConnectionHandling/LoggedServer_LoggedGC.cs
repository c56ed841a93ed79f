/*
 * Steady state for a user logged in through Game Center. It leaves on disabling, connection loss,
 * connection issues, a failed Game Center result or a change of Game Center user. A successful
 * result for the saved user keeps it here.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class LoggedServer_LoggedGC : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged();

		Singleton<ConnectionHandler>.Instance.HideConnectingPopup();
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent (e);
		
		var evt = e as Evt_Enable;
		if( evt != null )
		{
			if( ! evt.Enabled )
			{
				GoToState( typeof(Disabled) );
				return;
			}
		}

		// Connection can be lost any time
		var connLost = e as Evt_ConnectionLost;
		if( connLost != null )
		{
			GoToState( typeof(ServerFailed_GC), connLost );
			return;
		}

		var evtGC = e as Evt_GCResult;
		if( evtGC != null )
		{
			if( !evtGC.Success )
			{
				GoToState( typeof(GCFailed), e );
			}
			else
			{
				// A Game Center user other than the saved one forces a fresh connection and login.
				if( Singleton<ConnectionHandler>.Instance.IsUsernameDifferentFromSaved() )
				{
					GoToState( typeof(NotConnectedServer_LoggedGC), null );
				}
			}
			return;
		}

		// Connection issues may appear any time
		var connNotification = e as Evt_ConnectionNotification;
		if( connNotification != null && connNotification.ConnectionIssues )
		{
			// Issues go to Limbo_GC, which comes back through ConnectedServer_LoggedGC and a new
			// login once the connection resumes.
			GoToState( typeof(Limbo_GC), null );
			return;
		}
	}

}
}
