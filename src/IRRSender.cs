/// <summary>
/// Contract for objects that send a Command and return nothing.
/// </summary>
public interface IRRSender {
	void Send( Command cmd );
}
