/*
 * Holds a message passed through the server layer: a type string, a parameter dictionary and the
 * game time at which it was created.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command
{
	public Command(string type)
	{
		Type = type;
		Creation = Time.time;
		Params = new Dictionary<string, object>();
	}

	public Command(string type, Dictionary<string, object> p)
	{
		Type = type;
		Creation = Time.time;
		// Stores the caller's dictionary itself, so later changes to that dictionary show through
		// Params.
		Params = p;
	}

	public float Creation { get; private set; }

	public string Type { get; private set; }

	public Dictionary<string, object> Params { get; private set; }

	public override string ToString()
	{
		return string.Format("[Command:  Type={0}, Params={1}]", Type, Params);
	}
}
