// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System;

namespace Sfs2X.Exceptions
{
	/// <summary>
	/// A misuse of the API, such as reading a key as the wrong type.
	/// </summary>
	public class SFSError : Exception
	{
		public SFSError(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Binary data that cannot be read back into an SFSObject or SFSArray.
	/// </summary>
	public class SFSCodecError : SFSError
	{
		public SFSCodecError(string message) : base(message)
		{
		}
	}
}
