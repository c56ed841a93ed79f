/// <summary>
/// Swipe directions; None is zero, so an unset value means no direction.
/// </summary>
public enum SwipeDirection {
    None,
    Right,
    Down,
    Left,
    Up
}
