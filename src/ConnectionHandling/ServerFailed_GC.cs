/**
 * This class represents connection fails when using Game Center identifier as login
 * 
 * This class shouldn't be used in other states because it kind of "erases" what was being done before
 * 
 * When this state ends, the user becomes "not connected at all".
 */
using UnityEngine;

using ConnectionHandling;

namespace ConnectionHandling
{
public class ServerFailed_GC : ServerFailed
{
	/// <summary>
	/// Reset goes back to the state that drops the connection and requests Game Center login again.
	/// </summary>
	protected override System.Type GetResetState ()
	{
		return typeof(NotConnectedServer_NotLoggedGC);
	}
}
}
