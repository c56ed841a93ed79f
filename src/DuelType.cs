/// <summary>
/// Duel kinds, as plain constants numbered 0 to 4 in declaration order.
/// </summary>
public enum DuelType {
    AGAINST_AI,
    AGAINST_HUMAN,
    Pit,
    Arena_pve,
    Arena_pvp
}
