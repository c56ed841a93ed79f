/// <summary>
/// Value type, copied on assignment, holding a player's name, energy and health.
/// </summary>
public struct Vital {
	public string playerName;
	public int energy;
	public int health;
}
