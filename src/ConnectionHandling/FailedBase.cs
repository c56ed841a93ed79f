using UnityEngine;

namespace ConnectionHandling
{
/// <summary>
/// Shared failure entry: disconnect, hide the popup, then let the subclass report the error.
/// </summary>
public abstract class FailedBase : HandlerState
{
	public override void OnEnter (FSMState previousState, object data)
	{
		base.OnEnter(previousState, data);

		// The Server must be disconnected, no matter what the error was
		// Note: must have at most one callback on Disconnect.
		Singleton<Server>.Instance.Disconnect();
		
		Singleton<ConnectionHandler>.Instance.HideConnectingPopup();

		// Showing badge to user
		if (previousState.GetType() == typeof(LoggedServer_LoggedGC) ||
		    previousState.GetType() == typeof(LoggedServer_NotLoggedGC) ||
		    previousState.GetType() == typeof(LoggedServer_GenID))
		{
			Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged();
		}

		OnFailed(previousState, data);
	}

	protected abstract void OnFailed(FSMState previousState, object data);

	/**
	 * This method should be overriden by the children of this class
	 * @return Return type of the state to reset to.
	 */
	protected virtual System.Type GetResetState()
	{
		// Null means no reset target. ServerFailed passes this to GoToState, so its subclasses
		// override it.
		return null;
	}
}
}
