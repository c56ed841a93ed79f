/*
 * Steady state for a user logged in with a generated identity. It reacts to disabling, connection
 * loss or issues, and Game Center results. A successful Game Center login is reported to the
 * server. An Evt_ExistingAccount then decides between switching to an existing Game Center account
 * and keeping this session as a Game Center one.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class LoggedServer_GenID : HandlerState {
	/// <summary>
	/// Announces the new online status and dismisses the connecting popup that was shown while
	/// connecting.
	/// </summary>
	public override void OnEnter (FSMState previousState, object data)
	{
		Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged();

		Singleton<ConnectionHandler>.Instance.HideConnectingPopup();
	}

	/************************
	 * Events processing
	 ***********************/
	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);
		
		var evtDisabled = e as Evt_Enable;
		if( evtDisabled != null )
		{
			// An enabling event falls through to the checks below, none of which match it.
			if( ! evtDisabled.Enabled )
			{
				GoToState( typeof(Disabled) );
				return;
			}
		}

		// Connection can be lost any time
		var connLost = e as Evt_ConnectionLost;
		if( connLost != null )
		{
			GoToState( typeof(ServerFailed_GenID), connLost );
			return;
		}

		var evtConn = e as Evt_ConnectionNotification;
		if( evtConn != null && evtConn.ConnectionIssues )
		{
			GoToState( typeof(Limbo_GenID) );
			return;
		}

		var evtGC = e as Evt_GCResult;
		if( evtGC != null )
		{
			if( evtGC.Success )
			{
				// add user GC to db
				var extCmd = new ExtensionCommand("gamecenter_loggedin");
				// The current username is sent as gamecenter_id together with the alias.
				extCmd.Params["gamecenter_id"] = Singleton<ConnectionHandler>.Instance.PlayerOpts.Username;
				extCmd.Params["alias"] = Singleton<ConnectionHandler>.Instance.PlayerOpts.Alias;
				Singleton<Server>.Instance.Send( extCmd );
			}
			else
			{
				// A failed Game Center login only shows a popup, and the state stays logged in
				// with the generated identity.
				ISN_Error error = evtGC.Result.Error;
				string message = Localization.Translate( GameCenterMeaningfulErrors.GetMsg( error.Code ) ) + Localization.Translate( " Error Code: " ) + error.Code;
				PopupShower.CreatePopup()
					.SetTitle(Localization.Translate("Game Center Logging Error"))
					.SetMessage(message)
					.SetMode(ButtonsMode.CloseButton)
					.Show();
			}
		}

		var evtSameAliasDifferentID = e as Evt_ExistingAccount;
		if( evtSameAliasDifferentID != null )
		{
			// When an account already exists, the user chooses; declining keeps the current
			// generated-ID session.
			if( evtSameAliasDifferentID.HasExistingAccount )
			{
				PopupShower.CreatePopup()
					.SetTitle(Localization.Translate("existing account"))
					.SetMessage(Localization.Translate("There is an existing account. Do you want to login with it?"))
					.SetMode(ButtonsMode.TwoButtons)
					.Show(new System.Action<bool>( ok =>
				{
					if(ok)
					{
						// Accepting reconnects as the Game Center user, which disconnects and
						// reloads the main scene because this previous state is not
						// NotConnectedServer_NotLoggedGC.
						GoToState( typeof(NotConnectedServer_LoggedGC), null);
					}
				}));
			}
			else
			{
				// With no existing account, the current options are saved and the session
				// continues as a Game Center one without reconnecting.
				Singleton<ConnectionHandler>.Instance.SavePlayerOptsToPlayerPrefs();
				GoToState( typeof(LoggedServer_LoggedGC) );
			}
		}

	}

}
}
