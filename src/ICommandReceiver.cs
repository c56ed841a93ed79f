/// <summary>
/// Contract for objects that take a Command and return a bool.
/// </summary>
public interface ICommandReceiver {
	bool Receive( Command command );
}
