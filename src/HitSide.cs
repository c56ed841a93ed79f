/// <summary>
/// Four sides for a hit: left, right, up or down.
/// </summary>
public enum HitSide {
    Left,
    Right,
    Up,
    Down
}
