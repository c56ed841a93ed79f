/// <summary>
/// Holds one player's display alias and portrait character.
/// </summary>
public class PlayerInfo
{
    public string Alias;
    public Character Portrait;
}
