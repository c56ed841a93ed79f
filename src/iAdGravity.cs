/// <summary>
/// IAd banner presets 
/// </summary>
public enum iAdGravity {
	/// <summary>
	/// TOP is 0, so an unset gravity reads as TOP.
	/// </summary>
	TOP,
	BOTTOM
}
