/// <summary>
/// Colors as hex strings, with alpha in the last two digits.
/// </summary>
public static class GenericColors {
    public const string HIGHLIGHT_COLOR = "#ffc547ff";
    public const string BACKGROUND_COLOR = "#0000009E";
}
