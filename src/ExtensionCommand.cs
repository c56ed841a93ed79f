/*
 * Wraps a server extension command: one constructor builds an outgoing command from a name, the
 * other parses an incoming event dictionary, and ToExtensionRequest turns Cmd and Params into a
 * request.
 */
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ExtensionCommand : Command
{
	public ExtensionCommand(string cmd)
		: base(SFSEvent.EXTENSION_RESPONSE)
	{
		Cmd = cmd;
	}

	public ExtensionCommand(Dictionary<string, object> p)
		: base(SFSEvent.EXTENSION_RESPONSE, ((SFSObject)p["params"]).ToDictionary())
	{
		// The incoming dictionary must hold the name under cmd as a string and the parameters
		// under params as an SFSObject.
		Cmd = (string)p["cmd"];
	}

	public string Cmd { get; private set; }

	public ExtensionRequest ToExtensionRequest()
	{
		var sfsObj = Params.ToSFSObject();
		return new ExtensionRequest(Cmd, sfsObj);
	}

	public override string ToString()
	{
		return string.Format("[ExtensionCommand: Cmd={0}, Params={1}]", Cmd, Params);
	}
}
