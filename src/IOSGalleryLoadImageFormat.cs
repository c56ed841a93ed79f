/// <summary>
/// Pick image format.
/// </summary>
public enum IOSGalleryLoadImageFormat {
	/// <summary>
	/// PNG is 0, so an unset format reads as PNG.
	/// </summary>
	PNG,
	JPEG
}
