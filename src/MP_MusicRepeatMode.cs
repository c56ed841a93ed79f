/// <summary>
/// Music repeat modes with fixed values; Default is zero, apart from None.
/// </summary>
public enum MP_MusicRepeatMode {
	Default = 0,
	None = 1,
	One = 2,
	All = 3	
}
