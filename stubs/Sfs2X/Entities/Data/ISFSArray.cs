// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// An ordered list of typed values; enumerating it yields the plain values (GetElementAt).
	/// </summary>
	public interface ISFSArray : IEnumerable
	{
		int Count { get; }
		int Size();
		bool Contains(object obj);
		object GetElementAt(int index);
		SFSDataWrapper GetWrappedElementAt(int index);
		bool IsNull(int index);
		object RemoveElementAt(int index);
		byte[] ToBinary();
		string GetDump(bool format = true);

		bool GetBool(int index);
		byte GetByte(int index);
		short GetShort(int index);
		int GetInt(int index);
		long GetLong(int index);
		float GetFloat(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		/// <summary>
		/// Unlike the Sfs2X library's ISFSArray, which also reads and adds byte-array and
		/// short-array values, this stub has neither.
		/// </summary>
		bool[] GetBoolArray(int index);
		int[] GetIntArray(int index);
		long[] GetLongArray(int index);
		float[] GetFloatArray(int index);
		double[] GetDoubleArray(int index);
		string[] GetUtfStringArray(int index);
		ISFSArray GetSFSArray(int index);
		ISFSObject GetSFSObject(int index);

		void AddNull();
		void AddBool(bool val);
		void AddByte(byte val);
		void AddShort(short val);
		void AddInt(int val);
		void AddLong(long val);
		void AddFloat(float val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddBoolArray(bool[] val);
		void AddIntArray(int[] val);
		void AddLongArray(long[] val);
		void AddFloatArray(float[] val);
		void AddDoubleArray(double[] val);
		void AddUtfStringArray(string[] val);
		void AddSFSArray(ISFSArray val);
		void AddSFSObject(ISFSObject val);
		void Add(SFSDataWrapper val);
	}
}
