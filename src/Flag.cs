/// <summary>
/// Named switches for the game; SHOW_TUTORIAL is the single one.
/// </summary>
public enum Flag
{
    SHOW_TUTORIAL,
}
