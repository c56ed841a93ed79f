/// <summary>
/// Music shuffle modes with fixed values; Default is zero, apart from Off.
/// </summary>
public enum MP_MusicShuffleMode {
	Default = 0,
	Off = 1,
	Songs = 2,
	Albums = 3	
}
