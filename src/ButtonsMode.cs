/// <summary>
/// The buttons a PopupWithButtons shows.
/// </summary>
public enum ButtonsMode {
    Ok,
    CloseButton,
    TwoButtons
}
