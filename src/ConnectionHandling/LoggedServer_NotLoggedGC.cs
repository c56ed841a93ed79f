using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class LoggedServer_NotLoggedGC : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// Status is announced only after a successful server login, and the connecting popup is
		// closed.
		Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged();

		Singleton<ConnectionHandler>.Instance.HideConnectingPopup();
	}


	/************************
	 * Events processing
	 ***********************/
	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);

		// Connection can be lost any time
		var connLost = e as Evt_ConnectionLost;
		if( connLost != null )
		{
			GoToState( typeof(ServerFailed_GC), connLost );
			return;
		}
		
		var evt = e as Evt_GCResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				// if there is an saved user, and it's different just switch login.
				// if it's the same, just continue
				PlayerOpts savedUser = Singleton<ConnectionHandler>.Instance.GetPlayerOptsFromPlayerPrefs();
				// A saved user other than the logged one restarts the connection as the Game
				// Center user.
				if( savedUser.Username == Singleton<ConnectionHandler>.Instance.PlayerOpts.Username )
				{
					GoToState( typeof(LoggedServer_LoggedGC) );
				}
				else
				{
					GoToState( typeof(NotConnectedServer_LoggedGC) );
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
