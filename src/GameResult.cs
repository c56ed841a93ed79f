/// <summary>
/// Three possible outcomes of a game: victory, defeat or draw.
/// </summary>
public enum GameResult {
    Victory,
    Defeat,
    Draw
}
