/// <summary>
/// Tutorial identifiers numbered without gaps: None is zero, then seventeen kinds from NoCombo at
/// one to KnightBear.
/// </summary>
public enum TutorialKind
{
    None = 0,
    NoCombo = 1,
    Combo3 = 2,
    Combo4 = 3,
    ComboThrough = 4,
    Bear = 5,
    TrapBear = 6,
    Crystal = 7,
    Rock = 8,
    Plate = 9,
    Removal = 10,
    Jelly = 11,
    Jelly2 = 12,
    Chocolate = 13,
    Ooze = 14,
    DiagonalBear = 15,
    JumpingBear = 16,
    KnightBear = 17,
}
