/*
 * Connects to the server for a user already logged in to Game Center, then moves to login or to
 * ServerFailed_GC. Unless it comes from NotConnectedServer_NotLoggedGC, it first disconnects and
 * reloads the main scene at the intro. It shows the connecting popup once the main scene reports
 * it has loaded.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class NotConnectedServer_LoggedGC : HandlerState {
	public override void OnEnter (FSMState previousState, object data = null)
	{
		base.OnEnter(previousState);

		// If there's stuff to do or persist from the previous state
		System.Type t = previousState.GetType();
		if( t != typeof(NotConnectedServer_NotLoggedGC) )
		{
			// Disconnect from the server
			Singleton<Server>.Instance.Disconnect();

			// await for reload main scene
			SceneLoader.LoadMainSceneTo(MainSceneState.Intro);
		}

		// The current options are saved before connecting, so later PlayerPrefs reads return this
		// Game Center user.
		Singleton<ConnectionHandler>.Instance.SavePlayerOptsToPlayerPrefs();

		ServerOpts serverOpts = null;
		serverOpts = Singleton<ConnectionHandler>.Instance.ServerOpts;
		Singleton<Server>.Instance.Connect( serverOpts.ServerIP, serverOpts.ServerPort );
	}
	
	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);
		
		var evtConn = e as Evt_ConnectResult;
		if( evtConn != null )
		{
			if( evtConn.Success )
			{
				GoToState( typeof(ConnectedServer_LoggedGC ) );
			}
			else
			{
				GoToState( typeof(ServerFailed_GC), evtConn );
			}
			return;
		}

		var evtSceneLoaded = e as Evt_SceneLoaded;
		// The name must match "MainScene" exactly, and other scene loads are ignored.
		if( evtSceneLoaded != null && evtSceneLoaded.SceneName == "MainScene" )
		{
			Singleton<ConnectionHandler>.Instance.ShowConnectingPopup();
		}

	}

	public override void OnExit(FSMState nextState)
	{
		base.OnExit( nextState );
	}
}
}
