/*
 * Limbo for Game Center sessions: a resume goes to ConnectedServer_LoggedGC, which logs in again,
 * and a loss goes to ServerFailed_GC.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class Limbo_GC : Limbo
{
	protected override void Connected (FSMEvent e)
	{
		GoToState( typeof(ConnectedServer_LoggedGC), e);
	}
	
	protected override void Disconnected (FSMEvent e)
	{
		GoToState( typeof(ServerFailed_GC), e);
	}
}
}
