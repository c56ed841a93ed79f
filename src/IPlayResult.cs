/// <summary>
/// Marks the play results that BattleCommandsParser hands to an IRoundResolveReceiver.
/// </summary>
public interface IPlayResult {
}
