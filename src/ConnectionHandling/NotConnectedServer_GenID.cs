/*
 * Starting state of a generated-ID session. It shows the connecting popup, drops any existing
 * connection and connects to the configured server. The connect result then leads to login, or to
 * ServerFailed_GenID with the event.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
using ConnectionHandling;

namespace ConnectionHandling
{
public class NotConnectedServer_GenID : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// show connecting popup
		Singleton<ConnectionHandler>.Instance.ShowConnectingPopup();

		// connection to server; a connection left open by Disable is dropped first.
		Singleton<Server>.Instance.Disconnect();
		ServerOpts so = Singleton<ConnectionHandler>.Instance.ServerOpts;
		Singleton<Server>.Instance.Connect( so.ServerIP, so.ServerPort );
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);

		var evt = e as Evt_ConnectResult;
		if( evt != null )
		{
			if( evt.Success )
			{
				// ConnectedServer_GenID sends the login on entry.
				GoToState( typeof( ConnectedServer_GenID ) );
			}
			else
			{
				GoToState( typeof( ServerFailed_GenID ), evt );
			}
		}
	}
}
}
