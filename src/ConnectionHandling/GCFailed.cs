/*
 * Failure state for Game Center login. After FailedBase disconnects, it shows a popup built from
 * the Game Center error code. It then waits for either a successful Game Center result or a switch
 * back to generated-ID login.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class GCFailed : FailedBase
{
	protected override void OnFailed( FSMState oldState, object evt )
	{
		// The data must be an Evt_GCResult with a Result, because the parameterless constructor
		// leaves Result null.
		var evtGC = (Evt_GCResult) evt;
		ISN_Error error = evtGC.Result.Error;
		string message = Localization.Translate( GameCenterMeaningfulErrors.GetMsg( error.Code ) ) + Localization.Translate( " Error Code: " ) + error.Code;
		PopupShower.CreatePopup()
			.SetTitle("Game Center Logging Error")
				.SetMessage(message)
				.SetMode(ButtonsMode.CloseButton)
				.Show();
	}

	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);

		var evtGC = e as Evt_GCResult;
		if( evtGC != null )
		{
			if( evtGC.Success )
			{
				// this state constantly transitions
				GoToState( typeof(NotConnectedServer_LoggedGC) );
			}
		}

		var evt = e as Evt_Enable;
		if( evt != null )
		{
			// Only an enabling event without Game Center leads back to generated-ID login.
			if( evt.Enabled && ! evt.UseGameCenter )
			{
				// this is: back to gen id login after gc login trasition
				GoToState( typeof(NotConnectedServer_GenID), null);
			}
		}

	}
}
}
