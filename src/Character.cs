/// <summary>
/// Names are parsed from the server's portrait strings and used as resource names, so keep their spelling.
/// </summary>
public enum Character {
    goldie,
    jack,
    mike,
    gunter,
    alfonso,
    sniffy,
    lextor,
    captain,
    cortana,
    goat
}
