/// <summary>
/// Ways a duel can end; by declaration order, Finish is 0 and Disconnect is 1.
/// </summary>
public enum DuelEndType {
    Finish,
    Disconnect
}
