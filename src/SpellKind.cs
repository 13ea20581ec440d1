/// <summary>
/// None is zero, while the six actual spells take values from 100 to 105.
/// </summary>
public enum SpellKind
{
    None = 0,

    AddMoves = 100,
    AddTime = 101,
    Crystal = 102,
    Removal = 103,
    Chocolate = 104,
    Killer = 105,
}
