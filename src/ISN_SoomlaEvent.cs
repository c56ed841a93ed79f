/// <summary>
/// Operation events 
/// </summary>
public enum ISN_SoomlaEvent {
	/// <summary>
	/// Starting at 1 gives FINISHED 2, CANCELLED 3 and FAILED 4. Zero names no event.
	/// </summary>
	STARTED = 1, 
	FINISHED,
	CANCELLED, 
	FAILED
}
