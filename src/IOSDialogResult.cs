/// <summary>
/// Standard dialog result.
/// </summary>
public enum IOSDialogResult {
	/// <summary>
	/// If we callind user for YES - Yes action, it will be mapped to YES result.
	/// </summary>
	YES = 0,
	/// <summary>
	/// If we call user for NO - No action, it will be mapped to NO result.
	/// </summary>
	NO = 1,
	/// <summary>
	/// If we call user for RATE US and user accepts, it will be mapped to Rated result
	/// </summary>	
	RATED = 2,
	/// <summary>
	/// If we call user for RATE US and user asks later, it will be mapped to Remind result
	/// </summary>	
	REMIND = 3,
	/// <summary>
	/// If we call user for RATE US and user rejects, it will be mapped to Baddly Rated result 
	/// </summary>	
	DECLINED = 4
}
