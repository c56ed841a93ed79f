/// <summary>
/// Social providers
/// </summary>
public enum ISN_SoomlaProvider {
	/// <summary>
	/// Numbering is implicit: FACEBOOK is 0 and FLICKR is 11. Append new members only.
	/// </summary>
	FACEBOOK,
	FOURSQUARE,
	GOOGLE,
	LINKEDIN,
	MYSPACE,
	TWITTER,
	YAHOO,
	SALESFORCE,
	YAMMER,
	RUNKEEPER,
	INSTAGRAM,
	FLICKR
}
