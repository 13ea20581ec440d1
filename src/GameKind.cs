/// <summary>
/// The game kind: None is the game scene started on its own, which plays the dev level.
/// </summary>
public enum GameKind
{
    None = 0,
    Campaign,
    Editor,
    RandomServerLevel,
}
