// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
namespace Sfs2X.Util
{
	/// <summary>
	/// Connection settings for SmartFox.Connect(ConfigData).
	/// </summary>
	public class ConfigData
	{
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public string Zone = string.Empty;
		public bool Debug = false;
		public bool UseBlueBox = false;
		/// <summary>
		/// Milliseconds a connect attempt may take before CONNECTION reports a failure.
		/// </summary>
		public int ConnectTimeout = 10000;
	}
}
