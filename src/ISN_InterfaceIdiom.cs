/// <summary>
/// Constants that describe the interface of the current device.
/// </summary>
public enum ISN_InterfaceIdiom {
	/// <summary>
	/// Phone is 0 and the default. Pad is 1, and Undefined is set to -1.
	/// </summary>
	Phone,
	Pad,
	Undefined = -1
}
