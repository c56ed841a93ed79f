/*
 * Server failure for generated-ID sessions; a reset returns to NotConnectedServer_GenID to connect
 * again.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
using ConnectionHandling;

namespace ConnectionHandling
{
public class ServerFailed_GenID : ServerFailed
{
	protected override System.Type GetResetState ()
	{
		return typeof(NotConnectedServer_GenID);
	}


}
}
