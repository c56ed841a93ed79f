/*
 * Shared failure handling for connect, login and connection-loss errors. After FailedBase
 * disconnects, it logs the error and shows a matching popup. Closing the popup either resets to
 * the subclass's start state or reloads the main scene. A later scene-loaded event also resets to
 * that start state.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public abstract class ServerFailed : FailedBase
{
	protected override void OnFailed (FSMState previousState, object evt)
	{
		// The bool argument is ignored, so the same action runs whichever button closes the popup.
		System.Action<bool> okAction = new System.Action<bool>( _ => {
			// this must be connectionless otherwise it will probably re-crash!
			if (Application.loadedLevelName == "MainScene")
			{
				// In the main scene the machine goes straight to the reset state. Elsewhere the
				// main scene is reloaded to the intro, and OnEvent resets once an Evt_SceneLoaded
				// arrives.
				GoToState( GetResetState() );
			}
			else
			{
				SceneLoader.LoadMainSceneTo( MainSceneState.Intro, true );
			}
		});
		
		// Error
		var evtConn = evt as Evt_ConnectResult;
		if( evtConn != null )
		{
			Singleton<Logger>.Instance.Log( LogTag.ConnectionHandler, "Connection Failed: " + evtConn.Error );
			PopupShower.CreatePopup().SetTitle(Localization.Translate("connection failure"))
				.SetMessage(Localization.Translate("could not connect to server. server is down or you do not have internet connection. Tap to retry."))
				.SetMode(ButtonsMode.CloseButton)
					.Show( okAction );
			return;
		}
		
		// Error
		var evtLogErr = evt as Evt_LoginResult;
		if( evtLogErr != null )
		{
			Singleton<Logger>.Instance.Log( LogTag.ConnectionHandler, "Loggin Failed: " + evtLogErr.Error );
			// The login popup has no SetMode call, and the server's error text is itself passed
			// through translation.
			PopupShower.CreatePopup().SetTitle(Localization.Translate("connection failure"))
				.SetMessage(Localization.Translate("could not log in to server. restart the game and try again. Reason: ") + Localization.Translate(evtLogErr.Error))
					.Show( okAction );
			return;
		}
		
		// Error
		var evtDisconnected = evt as Evt_ConnectionLost;
		// Data of any other type shows no popup, and the state then waits for a scene load.
		if( evtDisconnected != null )
		{
			Singleton<Logger>.Instance.Log( LogTag.ConnectionHandler, "Disconnected: " + evtDisconnected.Error );
			PopupShower.CreatePopup().SetTitle(Localization.Translate("connection failure"))
				.SetMessage(Localization.Translate("Disconnected from server. Tap to try reconnecting."))
				.SetMode(ButtonsMode.CloseButton)
					.Show( okAction );
			return;
		}
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent (e);

		var evtSceneLoaded = e as Evt_SceneLoaded;
		if( evtSceneLoaded != null )
		{
			// Any scene load resets the state, whatever the scene's name.
			GoToState( GetResetState() );
		}
	}
}
}
