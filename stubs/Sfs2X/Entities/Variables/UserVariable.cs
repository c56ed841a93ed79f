// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
	/// <summary>
	/// Unlike the Sfs2X UserVariable, this stub has no Type property, so a variable's kind shows
	/// only through the runtime type of its Value.
	/// </summary>
	public interface UserVariable
	{
		string Name { get; }
		object Value { get; }
		bool IsNull();
		bool GetBoolValue();
		int GetIntValue();
		double GetDoubleValue();
		string GetStringValue();
		ISFSObject GetSFSObjectValue();
		ISFSArray GetSFSArrayValue();
	}

	public interface RoomVariable : UserVariable
	{
	}

	public class SFSUserVariable : UserVariable
	{
		public SFSUserVariable(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }

		public bool IsNull() => Value == null;

		public bool GetBoolValue() => Value is bool b && b;

		public int GetIntValue() => Value == null ? 0 : Convert.ToInt32(Value);

		public double GetDoubleValue() => Value == null ? 0 : Convert.ToDouble(Value);

		public string GetStringValue() => Value as string;

		public ISFSObject GetSFSObjectValue() => Value as ISFSObject;

		public ISFSArray GetSFSArrayValue() => Value as ISFSArray;

		public override string ToString() => string.Format("[{0}: {1}={2}]", GetType().Name, Name, Value);
	}

	public class SFSRoomVariable : SFSUserVariable, RoomVariable
	{
		public SFSRoomVariable(string name, object value) : base(name, value)
		{
		}
	}
}
