/// <summary>
/// Counted words: the key's "One" form for one, its "Many" form otherwise.
/// </summary>
public static class LanguageUtils
{
    public static string GetUnits(int count, string key)
    {
        return Localization.Get(key + (count == 1 ? "One" : "Many"));
    }

    public static string GetUnits(int count, string countText, string key)
    {
        return countText + " " + GetUnits(count, key);
    }

    /// <summary>
    /// Minutes and seconds, e.g. 125 gives "2:05".
    /// </summary>
    public static string ToFullStringTime(int seconds)
    {
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
