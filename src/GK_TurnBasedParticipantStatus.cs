/// <summary>
/// The status of a participant in a turn-based game.
/// </summary>
public enum GK_TurnBasedParticipantStatus {
	/// <summary>
	/// Unknown is 0 and the default. Done is 5.
	/// </summary>
	Unknown,
	Invited,
	Declined,
	Matching,
	Active,
	Done 

}
