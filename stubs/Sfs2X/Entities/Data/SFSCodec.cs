// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Sfs2X.Exceptions;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// This project's own binary form: each value is a type tag byte followed by its data
	/// (little-endian numbers, length-prefixed UTF-8 strings, int-counted arrays and objects).
	/// </summary>
	internal static class SFSCodec
	{
		private const int MaxCount = 1 << 24;

		public static byte[] ToBinary(ISFSObject root) => ToBinary(new SFSDataWrapper(SFSDataType.SFS_OBJECT, root));

		public static byte[] ToBinary(ISFSArray root) => ToBinary(new SFSDataWrapper(SFSDataType.SFS_ARRAY, root));

		/// <summary>
		/// BinaryWriter writes numbers little-endian and strings with a 7-bit-encoded length, while
		/// SmartFox's serializer uses big-endian numbers and a two-byte string length, so these
		/// bytes do not interoperate with SmartFox.
		/// </summary>
		private static byte[] ToBinary(SFSDataWrapper root)
		{
			using (var ms = new MemoryStream())
			using (var w = new BinaryWriter(ms, Encoding.UTF8))
			{
				Write(w, root);
				w.Flush();
				return ms.ToArray();
			}
		}

		public static SFSObject ObjectFromBinary(byte[] bytes) => Read(bytes) as SFSObject ?? throw new SFSCodecError("Binary data is not an SFSObject");

		public static SFSArray ArrayFromBinary(byte[] bytes) => Read(bytes) as SFSArray ?? throw new SFSCodecError("Binary data is not an SFSArray");

		private static object Read(byte[] bytes)
		{
			try
			{
				using (var r = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
				{
					return ReadValue(r).Data;
				}
			}
			catch (Exception e) when (!(e is SFSCodecError))
			{
				throw new SFSCodecError("Malformed SFS binary data: " + e.Message);
			}
		}

		private static void Write(BinaryWriter w, SFSDataWrapper v)
		{
			w.Write((byte)v.Type);
			WriteData(w, v.Type, v.Data);
		}

		private static void WriteData(BinaryWriter w, SFSDataType type, object data)
		{
			switch (type)
			{
				case SFSDataType.NULL: break;
				case SFSDataType.BOOL: w.Write((bool)data); break;
				case SFSDataType.BYTE: w.Write((byte)data); break;
				case SFSDataType.SHORT: w.Write((short)data); break;
				case SFSDataType.INT: w.Write((int)data); break;
				case SFSDataType.LONG: w.Write((long)data); break;
				case SFSDataType.FLOAT: w.Write((float)data); break;
				case SFSDataType.DOUBLE: w.Write((double)data); break;
				case SFSDataType.UTF_STRING: w.Write((string)data ?? string.Empty); break;
				case SFSDataType.SFS_OBJECT:
					var obj = (ISFSObject)data;
					var keys = obj.GetKeys();
					w.Write(keys.Length);
					foreach (var key in keys)
					{
						w.Write(key);
						Write(w, obj.GetData(key));
					}
					break;
				case SFSDataType.SFS_ARRAY:
					var arr = (ISFSArray)data;
					w.Write(arr.Size());
					for (int i = 0; i < arr.Size(); i++)
					{
						Write(w, arr.GetWrappedElementAt(i));
					}
					break;
				default:
					// Typed arrays: a count, then untagged elements of the matching scalar type.
					var list = (IList)data;
					w.Write(list.Count);
					foreach (var item in list)
					{
						WriteData(w, ElementType(type), item);
					}
					break;
			}
		}

		private static SFSDataType ElementType(SFSDataType arrayType)
		{
			switch (arrayType)
			{
				case SFSDataType.BOOL_ARRAY: return SFSDataType.BOOL;
				case SFSDataType.INT_ARRAY: return SFSDataType.INT;
				case SFSDataType.LONG_ARRAY: return SFSDataType.LONG;
				case SFSDataType.FLOAT_ARRAY: return SFSDataType.FLOAT;
				case SFSDataType.DOUBLE_ARRAY: return SFSDataType.DOUBLE;
				case SFSDataType.UTF_STRING_ARRAY: return SFSDataType.UTF_STRING;
			}
			throw new SFSCodecError("Not an array type: " + arrayType);
		}

		private static int ReadCount(BinaryReader r)
		{
			int n = r.ReadInt32();
			if (n < 0 || n > MaxCount)
			{
				throw new SFSCodecError("Bad element count " + n);
			}
			return n;
		}

		private static T[] ReadArray<T>(BinaryReader r, Func<BinaryReader, T> read)
		{
			var result = new T[ReadCount(r)];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = read(r);
			}
			return result;
		}

		private static SFSDataWrapper ReadValue(BinaryReader r)
		{
			var type = (SFSDataType)r.ReadByte();
			switch (type)
			{
				case SFSDataType.NULL: return new SFSDataWrapper(type, null);
				case SFSDataType.BOOL: return new SFSDataWrapper(type, r.ReadBoolean());
				case SFSDataType.BYTE: return new SFSDataWrapper(type, r.ReadByte());
				case SFSDataType.SHORT: return new SFSDataWrapper(type, r.ReadInt16());
				case SFSDataType.INT: return new SFSDataWrapper(type, r.ReadInt32());
				case SFSDataType.LONG: return new SFSDataWrapper(type, r.ReadInt64());
				case SFSDataType.FLOAT: return new SFSDataWrapper(type, r.ReadSingle());
				case SFSDataType.DOUBLE: return new SFSDataWrapper(type, r.ReadDouble());
				case SFSDataType.UTF_STRING: return new SFSDataWrapper(type, r.ReadString());
				case SFSDataType.BOOL_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadBoolean()));
				case SFSDataType.INT_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadInt32()));
				case SFSDataType.LONG_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadInt64()));
				case SFSDataType.FLOAT_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadSingle()));
				case SFSDataType.DOUBLE_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadDouble()));
				case SFSDataType.UTF_STRING_ARRAY: return new SFSDataWrapper(type, ReadArray(r, x => x.ReadString()));
				case SFSDataType.SFS_ARRAY:
					var arr = new SFSArray();
					int count = ReadCount(r);
					for (int i = 0; i < count; i++)
					{
						arr.Add(ReadValue(r));
					}
					return new SFSDataWrapper(type, arr);
				case SFSDataType.SFS_OBJECT:
					var obj = new SFSObject();
					int size = ReadCount(r);
					for (int i = 0; i < size; i++)
					{
						string key = r.ReadString();
						obj.Put(key, ReadValue(r));
					}
					return new SFSDataWrapper(type, obj);
			}
			throw new SFSCodecError("Unknown type tag " + (byte)type);
		}

		/// <summary>
		/// JSON-like text; format adds newlines and indentation.
		/// </summary>
		public static string Dump(object root, bool format)
		{
			var sb = new StringBuilder();
			DumpValue(sb, root, format, 0);
			return sb.ToString();
		}

		private static void NewLine(StringBuilder sb, bool format, int depth)
		{
			if (format)
			{
				sb.Append('\n').Append(' ', depth * 2);
			}
		}

		private static void DumpValue(StringBuilder sb, object v, bool format, int depth)
		{
			switch (v)
			{
				case null:
					sb.Append("null");
					break;
				case string s:
					sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n")).Append('"');
					break;
				case bool b:
					sb.Append(b ? "true" : "false");
					break;
				case ISFSObject o:
					sb.Append('{');
					var keys = o.GetKeys();
					for (int i = 0; i < keys.Length; i++)
					{
						sb.Append(i > 0 ? "," : "");
						NewLine(sb, format, depth + 1);
						sb.Append(keys[i]).Append(format ? ": " : ":");
						DumpValue(sb, o.GetData(keys[i]).Data, format, depth + 1);
					}
					if (keys.Length > 0)
					{
						NewLine(sb, format, depth);
					}
					sb.Append('}');
					break;
				case IEnumerable list:
					sb.Append('[');
					bool first = true;
					foreach (var item in list)
					{
						sb.Append(first ? "" : ",");
						first = false;
						DumpValue(sb, item, format, depth + 1);
					}
					sb.Append(']');
					break;
				case IFormattable f:
					sb.Append(f.ToString(null, CultureInfo.InvariantCulture));
					break;
				default:
					sb.Append(v);
					break;
			}
		}
	}
}
