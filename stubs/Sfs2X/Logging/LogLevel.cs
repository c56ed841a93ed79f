// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
namespace Sfs2X.Logging
{
	/// <summary>
	/// Lowest level that SmartFox writes to the console when created with debug on.
	/// </summary>
	public enum LogLevel
	{
		DEBUG = 100,
		INFO = 200,
		WARN = 300,
		ERROR = 400
	}
}
