/// <summary>
/// Four states; None is zero and so is the default value.
/// </summary>
public enum State {
    None,
    Passed,
    Next,
    Locked
}
