// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// A string-keyed map of typed values. A getter on a missing key (or a NULL value) returns the
	/// type's default; a getter on a key holding another type throws SFSError.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		bool IsNull(string key);
		bool RemoveElement(string key);
		string[] GetKeys();
		int Size();
		SFSDataWrapper GetData(string key);
		T GetValue<T>(string key);
		byte[] ToBinary();
		string GetDump(bool format = true);

		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		bool[] GetBoolArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);

		void PutNull(string key);
		void PutBool(string key, bool val);
		void PutByte(string key, byte val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutBoolArray(string key, bool[] val);
		void PutIntArray(string key, int[] val);
		void PutLongArray(string key, long[] val);
		void PutFloatArray(string key, float[] val);
		void PutDoubleArray(string key, double[] val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSArray(string key, ISFSArray val);
		void PutSFSObject(string key, ISFSObject val);
		void Put(string key, SFSDataWrapper val);
	}
}
