// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System;
using System.IO;
using Sfs2X.Entities.Data;
using Sfs2X.Exceptions;

namespace Sfs2X.Bitswarm
{
	/// <summary>
	/// This project's wire format, shared by SmartFox and the stand-in server. A frame is a 4-byte
	/// big-endian length and an SFSObject's ToBinary bytes: { a: short action, p: payload }.
	///
	/// Client to server: Login { zn, un, pw, p }, Logout {}, Extension { c, p, r }.
	/// Server to client: Login { ok: true, un, id, uv, p } or { ok: false, em, ec: short },
	/// Logout {}, Extension { c, p, r }, UserVariables { u, uv }, RoomJoin { r, n, g, rv },
	/// RoomLeave { r }, RoomVariables { r, rv }. Variable sets (uv, rv) map names to values;
	/// a NULL value deletes the variable.
	/// </summary>
	public static class Protocol
	{
		public const short Login = 1;
		public const short Logout = 2;
		public const short RoomJoin = 4;
		public const short RoomLeave = 5;
		public const short RoomVariables = 11;
		public const short UserVariables = 12;
		public const short Extension = 13;

		public const string KeyAction = "a";
		public const string KeyPayload = "p";
		public const string KeyZone = "zn";
		public const string KeyUserName = "un";
		public const string KeyPassword = "pw";
		public const string KeyParams = "p";
		public const string KeyCmd = "c";
		public const string KeyRoom = "r";
		public const string KeyOk = "ok";
		public const string KeyUserId = "id";
		public const string KeyUser = "u";
		public const string KeyUserVars = "uv";
		public const string KeyErrorMessage = "em";
		public const string KeyErrorCode = "ec";
		public const string KeyRoomName = "n";
		public const string KeyIsGame = "g";
		public const string KeyRoomVars = "rv";

		public const int MaxFrameLength = 16 * 1024 * 1024;

		public static ISFSObject NewMessage(short action, ISFSObject payload)
		{
			var msg = SFSObject.NewInstance();
			msg.PutShort(KeyAction, action);
			msg.PutSFSObject(KeyPayload, payload ?? SFSObject.NewInstance());
			return msg;
		}

		public static void WriteFrame(Stream stream, ISFSObject message)
		{
			byte[] body = message.ToBinary();
			byte[] frame = new byte[4 + body.Length];
			frame[0] = (byte)(body.Length >> 24);
			frame[1] = (byte)(body.Length >> 16);
			frame[2] = (byte)(body.Length >> 8);
			frame[3] = (byte)body.Length;
			Buffer.BlockCopy(body, 0, frame, 4, body.Length);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		/// <summary>
		/// Blocks for the next frame; null when the stream ends cleanly between frames.
		/// </summary>
		public static ISFSObject ReadFrame(Stream stream)
		{
			byte[] header = new byte[4];
			if (!ReadExactly(stream, header, true))
			{
				return null;
			}
			int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
			if (length <= 0 || length > MaxFrameLength)
			{
				throw new SFSCodecError("Bad frame length " + length);
			}
			byte[] body = new byte[length];
			ReadExactly(stream, body, false);
			return SFSObject.NewFromBinary(body);
		}

		private static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					if (read == 0 && endAllowed)
					{
						return false;
					}
					throw new EndOfStreamException("Connection closed inside a frame");
				}
				read += n;
			}
			return true;
		}
	}
}
