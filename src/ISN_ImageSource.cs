/// <summary>
/// Image source for picker
/// </summary>
public enum ISN_ImageSource {
    /// <summary>
    /// Library is 0 and the default. Camera is 2.
    /// </summary>
    Library,
	Album,
	Camera
}
