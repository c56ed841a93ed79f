/// <summary>
/// Requests to soomla bridge 
/// </summary>
public enum ISN_SoomlaAction {
	/// <summary>
	/// Numbering is implicit from UPDATE_STATUS = 0 to GET_FEED = 4.
	/// </summary>
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}
