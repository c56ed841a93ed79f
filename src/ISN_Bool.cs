/// <summary>
/// Yes /No constants, for Bool neat setter-getter
/// </summary>
/// <see cref="ISD_PlistBool"/>
public enum ISN_Bool {
	/// <summary>
	/// Yes is 0 and No is 1, the reverse of casting a bool to an int.
	/// </summary>
	Yes,
	No
}
