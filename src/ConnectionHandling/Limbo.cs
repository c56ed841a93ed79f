/*
 * Base state for a connection that has issues but is not lost. Entering shows the bad-connection
 * indicator and raises the online status change, and exiting hides the indicator. Subclasses
 * decide where a resumed or a lost connection leads.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public abstract class Limbo : HandlerState
{
	protected abstract void Connected(FSMEvent e);
	protected abstract void Disconnected(FSMEvent e);

	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter (previousState, data);
		
		Singleton<ConnectionHandler>.Instance.ShowBadConnectionIndicator();
		
		Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged();
	}

	/************************
	 * Events processing
	 ***********************/
	public override void OnEvent (FSMEvent e)
	{
		base.OnEvent(e);
		
		var evtConn = e as Evt_ConnectionNotification;
		// A further issues notification keeps the state; only a resumed one, with ConnectionIssues
		// false, leaves it.
		if( evtConn != null && ! evtConn.ConnectionIssues )
		{
			// back to normal
			Connected(e);
			return;
		}

		var evtDisconnected = e as Evt_ConnectionLost;
		if( evtDisconnected != null )
		{
			// back to "failed"
			Disconnected(e);
			return;
		}
	}

	public override void OnExit (FSMState nextState)
	{
		base.OnExit(nextState);

		Singleton<ConnectionHandler>.Instance.HideBadConnectionIndicator();
	}

}
}
