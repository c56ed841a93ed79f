// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using Sfs2X.Bitswarm;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
		/// <summary>
		/// Action id of the message on the wire (see Protocol).
		/// </summary>
		short Id { get; }

		/// <summary>
		/// Payload sent with the action.
		/// </summary>
		ISFSObject Message { get; }
	}

	public abstract class BaseRequest : IRequest
	{
		protected BaseRequest(short id)
		{
			Id = id;
			Message = SFSObject.NewInstance();
		}

		public short Id { get; private set; }

		public ISFSObject Message { get; private set; }
	}

	public class LoginRequest : BaseRequest
	{
		public LoginRequest(string userName, string password = "", string zoneName = "", ISFSObject parameters = null)
			: base(Protocol.Login)
		{
			Message.PutUtfString(Protocol.KeyZone, zoneName ?? string.Empty);
			Message.PutUtfString(Protocol.KeyUserName, userName ?? string.Empty);
			Message.PutUtfString(Protocol.KeyPassword, password ?? string.Empty);
			Message.PutSFSObject(Protocol.KeyParams, parameters ?? SFSObject.NewInstance());
		}
	}

	public class LogoutRequest : BaseRequest
	{
		public LogoutRequest() : base(Protocol.Logout)
		{
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		public ExtensionRequest(string extCmd, ISFSObject parameters = null, Room room = null)
			: base(Protocol.Extension)
		{
			Message.PutUtfString(Protocol.KeyCmd, extCmd);
			Message.PutSFSObject(Protocol.KeyParams, parameters ?? SFSObject.NewInstance());
			Message.PutInt(Protocol.KeyRoom, room != null ? room.Id : -1);
		}
	}
}
