///  Constants for specifying how far back in time to search for a player’s best scores.
///
///  @constant GKTimeScopeToday The score was posted today.
///  @constant GKTimeScopeWeek The score was posted in the last week.
///  @constant GKTimeScopeAllTime All submitted scores.
public enum GK_TimeSpan
{
	/// <summary>
	/// The values are explicit. Keep 0, 1 and 2 matched to the constants listed above.
	/// </summary>
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}
