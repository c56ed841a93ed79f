/// <summary>
/// Language choices; Auto comes first, so it is the zero default.
/// </summary>
public enum Language {
    Auto,
    English,
    Chinese
}
