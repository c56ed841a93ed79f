/// <summary>
/// The status of a turn-based game.
/// </summary>
public enum GK_TurnBasedMatchStatus {
	/// <summary>
	/// Unknown is 0, so an unset status reads as Unknown.
	/// </summary>
	Unknown,
	Open,
	Ended,
	Matching
}
