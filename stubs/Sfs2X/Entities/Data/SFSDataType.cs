// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Type tag of a value held in an SFSObject or SFSArray; it also tags the value on the wire.
	/// </summary>
	public enum SFSDataType : byte
	{
		NULL,
		BOOL,
		BYTE,
		SHORT,
		INT,
		LONG,
		FLOAT,
		DOUBLE,
		UTF_STRING,
		BOOL_ARRAY,
		INT_ARRAY,
		LONG_ARRAY,
		FLOAT_ARRAY,
		DOUBLE_ARRAY,
		UTF_STRING_ARRAY,
		SFS_ARRAY,
		SFS_OBJECT
	}

	/// <summary>
	/// A value together with its type tag.
	/// </summary>
	public class SFSDataWrapper
	{
		public SFSDataWrapper(SFSDataType type, object data)
		{
			Type = type;
			Data = data;
		}

		public SFSDataType Type { get; private set; }

		public object Data { get; private set; }
	}
}
