/*
 * A Command kept inside the client, built from a type string and optional parameters; it adds only
 * its own ToString label.
 */
using System.Collections.Generic;

public class InternalCommand : Command
{
	public InternalCommand(string type) : base(type)
	{
	}

	public InternalCommand(string type, Dictionary<string, object> p) : base(type, p)
	{
	}

	public override string ToString()
	{
		return string.Format("[InternalCommand: Type={0}, Params={1}]", Type, Params);
	}
}
