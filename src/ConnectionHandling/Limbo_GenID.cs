/*
 * Limbo for generated-ID sessions: a resumed connection logs in again through
 * ConnectedServer_GenID, and a lost one goes to ServerFailed_GenID.
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class Limbo_GenID : Limbo
{
	protected override void Connected (FSMEvent e)
	{
		GoToState( typeof(ConnectedServer_GenID), e);
	}

	protected override void Disconnected (FSMEvent e)
	{
		GoToState( typeof(ServerFailed_GenID), e);
	}

}
}
