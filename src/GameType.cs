/// <summary>
/// PG is 0 and the default value. Tutorial is 3, and reordering shifts these numbers.
/// </summary>
public enum GameType {
    PG,			//proving grounds
    PvP,		//player vs player
    Arena,
    Tutorial
}
