/// <summary>
/// Music playback states with fixed values from zero (Stopped) to five.
/// </summary>
public enum MP_MusicPlaybackState {
	Stopped = 0,
	Playing = 1,
	Paused = 2,
	MPMInterrupted = 3,
	SeekingForward = 4,
	SeekingBackward = 5
}
