// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Exceptions;

namespace Sfs2X.Entities.Data
{
	public class SFSArray : ISFSArray
	{
		private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		/// <summary>
		/// This reads this project's SFSCodec format, not the big-endian SmartFox protocol that
		/// Sfs2X decodes, so bytes from a real SmartFox server will not parse.
		/// </summary>
		public static SFSArray NewFromBinary(byte[] bytes)
		{
			return SFSCodec.ArrayFromBinary(bytes);
		}

		public int Count => data.Count;

		public int Size() => data.Count;

		public bool Contains(object obj)
		{
			foreach (var w in data)
			{
				if (Equals(w.Data, obj))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The plain value at index, or null when the index is out of range.
		/// </summary>
		public object GetElementAt(int index) => index >= 0 && index < data.Count ? data[index].Data : null;

		public SFSDataWrapper GetWrappedElementAt(int index) => data[index];

		public bool IsNull(int index) => index < 0 || index >= data.Count || data[index].Type == SFSDataType.NULL;

		public object RemoveElementAt(int index)
		{
			var old = data[index].Data;
			data.RemoveAt(index);
			return old;
		}

		/// <summary>
		/// This also writes SFSCodec's format, which a SmartFox server would not read.
		/// </summary>
		public byte[] ToBinary() => SFSCodec.ToBinary(this);

		public string GetDump(bool format = true) => SFSCodec.Dump(this, format);

		public override string ToString() => GetDump(false);

		public IEnumerator GetEnumerator()
		{
			foreach (var w in data)
			{
				yield return w.Data;
			}
		}

		private T Get<T>(int index, SFSDataType type)
		{
			var w = data[index];
			if (w.Type == SFSDataType.NULL)
			{
				return default(T);
			}
			if (w.Type != type)
			{
				throw new SFSError(string.Format("SFSArray index {0} holds {1}, not {2}", index, w.Type, type));
			}
			return (T)w.Data;
		}

		public bool GetBool(int index) => Get<bool>(index, SFSDataType.BOOL);
		public byte GetByte(int index) => Get<byte>(index, SFSDataType.BYTE);
		public short GetShort(int index) => Get<short>(index, SFSDataType.SHORT);
		public int GetInt(int index) => Get<int>(index, SFSDataType.INT);
		public long GetLong(int index) => Get<long>(index, SFSDataType.LONG);
		public float GetFloat(int index) => Get<float>(index, SFSDataType.FLOAT);
		public double GetDouble(int index) => Get<double>(index, SFSDataType.DOUBLE);
		public string GetUtfString(int index) => Get<string>(index, SFSDataType.UTF_STRING);
		public bool[] GetBoolArray(int index) => Get<bool[]>(index, SFSDataType.BOOL_ARRAY);
		public int[] GetIntArray(int index) => Get<int[]>(index, SFSDataType.INT_ARRAY);
		public long[] GetLongArray(int index) => Get<long[]>(index, SFSDataType.LONG_ARRAY);
		public float[] GetFloatArray(int index) => Get<float[]>(index, SFSDataType.FLOAT_ARRAY);
		public double[] GetDoubleArray(int index) => Get<double[]>(index, SFSDataType.DOUBLE_ARRAY);
		public string[] GetUtfStringArray(int index) => Get<string[]>(index, SFSDataType.UTF_STRING_ARRAY);
		public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index, SFSDataType.SFS_ARRAY);
		public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index, SFSDataType.SFS_OBJECT);

		public void Add(SFSDataWrapper val) => data.Add(val ?? new SFSDataWrapper(SFSDataType.NULL, null));

		private void Add(SFSDataType type, object val) => data.Add(new SFSDataWrapper(val == null ? SFSDataType.NULL : type, val));

		public void AddNull() => Add(SFSDataType.NULL, null);
		public void AddBool(bool val) => Add(SFSDataType.BOOL, val);
		public void AddByte(byte val) => Add(SFSDataType.BYTE, val);
		public void AddShort(short val) => Add(SFSDataType.SHORT, val);
		public void AddInt(int val) => Add(SFSDataType.INT, val);
		public void AddLong(long val) => Add(SFSDataType.LONG, val);
		public void AddFloat(float val) => Add(SFSDataType.FLOAT, val);
		public void AddDouble(double val) => Add(SFSDataType.DOUBLE, val);
		public void AddUtfString(string val) => Add(SFSDataType.UTF_STRING, val);
		public void AddBoolArray(bool[] val) => Add(SFSDataType.BOOL_ARRAY, val);
		public void AddIntArray(int[] val) => Add(SFSDataType.INT_ARRAY, val);
		public void AddLongArray(long[] val) => Add(SFSDataType.LONG_ARRAY, val);
		public void AddFloatArray(float[] val) => Add(SFSDataType.FLOAT_ARRAY, val);
		public void AddDoubleArray(double[] val) => Add(SFSDataType.DOUBLE_ARRAY, val);
		public void AddUtfStringArray(string[] val) => Add(SFSDataType.UTF_STRING_ARRAY, val);
		public void AddSFSArray(ISFSArray val) => Add(SFSDataType.SFS_ARRAY, val);
		public void AddSFSObject(ISFSObject val) => Add(SFSDataType.SFS_OBJECT, val);
	}
}
