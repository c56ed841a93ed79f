// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections.Generic;
using Sfs2X.Exceptions;

namespace Sfs2X.Entities.Data
{
	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		/// <summary>
		/// Reads an object written by ToBinary; malformed bytes throw SFSCodecError.
		/// </summary>
		public static SFSObject NewFromBinary(byte[] bytes)
		{
			return SFSCodec.ObjectFromBinary(bytes);
		}

		public bool ContainsKey(string key) => data.ContainsKey(key);

		public bool IsNull(string key) => !data.TryGetValue(key, out var w) || w.Type == SFSDataType.NULL;

		public bool RemoveElement(string key) => data.Remove(key);

		public string[] GetKeys() => new List<string>(data.Keys).ToArray();

		public int Size() => data.Count;

		public SFSDataWrapper GetData(string key) => data.TryGetValue(key, out var w) ? w : null;

		/// <summary>
		/// The plain stored value: int, string, int[], an ISFSObject, an ISFSArray..., or null.
		/// </summary>
		public T GetValue<T>(string key) => data.TryGetValue(key, out var w) && w.Data != null ? (T)w.Data : default(T);

		public byte[] ToBinary() => SFSCodec.ToBinary(this);

		public string GetDump(bool format = true) => SFSCodec.Dump(this, format);

		public override string ToString() => GetDump(false);

		private T Get<T>(string key, SFSDataType type)
		{
			if (!data.TryGetValue(key, out var w) || w.Type == SFSDataType.NULL)
			{
				return default(T);
			}
			if (w.Type != type)
			{
				throw new SFSError(string.Format("SFSObject key '{0}' holds {1}, not {2}", key, w.Type, type));
			}
			return (T)w.Data;
		}

		public bool GetBool(string key) => Get<bool>(key, SFSDataType.BOOL);
		public byte GetByte(string key) => Get<byte>(key, SFSDataType.BYTE);
		public short GetShort(string key) => Get<short>(key, SFSDataType.SHORT);
		public int GetInt(string key) => Get<int>(key, SFSDataType.INT);
		public long GetLong(string key) => Get<long>(key, SFSDataType.LONG);
		public float GetFloat(string key) => Get<float>(key, SFSDataType.FLOAT);
		public double GetDouble(string key) => Get<double>(key, SFSDataType.DOUBLE);
		public string GetUtfString(string key) => Get<string>(key, SFSDataType.UTF_STRING);
		/// <summary>
		/// Unlike the Sfs2X library's SFSObject, which also offers byte-array and short-array
		/// values with their own getters and putters, this stub has no such type, so only the array
		/// kinds listed here can be stored.
		/// </summary>
		public bool[] GetBoolArray(string key) => Get<bool[]>(key, SFSDataType.BOOL_ARRAY);
		public int[] GetIntArray(string key) => Get<int[]>(key, SFSDataType.INT_ARRAY);
		public long[] GetLongArray(string key) => Get<long[]>(key, SFSDataType.LONG_ARRAY);
		public float[] GetFloatArray(string key) => Get<float[]>(key, SFSDataType.FLOAT_ARRAY);
		public double[] GetDoubleArray(string key) => Get<double[]>(key, SFSDataType.DOUBLE_ARRAY);
		public string[] GetUtfStringArray(string key) => Get<string[]>(key, SFSDataType.UTF_STRING_ARRAY);
		public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key, SFSDataType.SFS_ARRAY);
		public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key, SFSDataType.SFS_OBJECT);

		public void Put(string key, SFSDataWrapper val) => data[key] = val ?? new SFSDataWrapper(SFSDataType.NULL, null);

		private void Put(string key, SFSDataType type, object val) => data[key] = new SFSDataWrapper(val == null ? SFSDataType.NULL : type, val);

		public void PutNull(string key) => Put(key, SFSDataType.NULL, null);
		public void PutBool(string key, bool val) => Put(key, SFSDataType.BOOL, val);
		public void PutByte(string key, byte val) => Put(key, SFSDataType.BYTE, val);
		public void PutShort(string key, short val) => Put(key, SFSDataType.SHORT, val);
		public void PutInt(string key, int val) => Put(key, SFSDataType.INT, val);
		public void PutLong(string key, long val) => Put(key, SFSDataType.LONG, val);
		public void PutFloat(string key, float val) => Put(key, SFSDataType.FLOAT, val);
		public void PutDouble(string key, double val) => Put(key, SFSDataType.DOUBLE, val);
		public void PutUtfString(string key, string val) => Put(key, SFSDataType.UTF_STRING, val);
		public void PutBoolArray(string key, bool[] val) => Put(key, SFSDataType.BOOL_ARRAY, val);
		public void PutIntArray(string key, int[] val) => Put(key, SFSDataType.INT_ARRAY, val);
		public void PutLongArray(string key, long[] val) => Put(key, SFSDataType.LONG_ARRAY, val);
		public void PutFloatArray(string key, float[] val) => Put(key, SFSDataType.FLOAT_ARRAY, val);
		public void PutDoubleArray(string key, double[] val) => Put(key, SFSDataType.DOUBLE_ARRAY, val);
		public void PutUtfStringArray(string key, string[] val) => Put(key, SFSDataType.UTF_STRING_ARRAY, val);
		public void PutSFSArray(string key, ISFSArray val) => Put(key, SFSDataType.SFS_ARRAY, val);
		public void PutSFSObject(string key, ISFSObject val) => Put(key, SFSDataType.SFS_OBJECT, val);
	}
}
