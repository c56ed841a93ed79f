/// <summary>
/// Cast from ItemType, so Weapons to Grenades keep ItemType's order. Names are also sprite names.
/// </summary>
public enum Category {
    Weapons,
    Shields,
    Rechargers,
    Grenades,
    Compare
}
