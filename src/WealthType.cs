/// <summary>
/// Picks the counter Wealth uses; any value but RUBIES means lives.
/// </summary>
public enum WealthType
{
    RUBIES,
    LIVES,
}
