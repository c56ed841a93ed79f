/// <summary>
/// The set of outcomes used for the game.
/// </summary>
public enum GK_TurnBasedMatchOutcome { 
	/// <summary>
	/// Numbering is implicit: None is 0 and Fourth is 9. Append new members rather than reorder.
	/// </summary>
	None,
	Quit,
	Won,
	Lost,
	Tied,
	TimeExpired,
	First,
	Second,
	Third,
	Fourth
}
