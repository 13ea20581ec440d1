/*
 * Lists the levels to complete before this one and converts that list to and from a Boomlagoon
 * JSON object under the key "levels".
 */
using System.Collections.Generic;

/// <summary>
/// What a level asks before it opens: the levels to complete first, as "Campaign:Index".
/// </summary>
[System.Serializable]
public class LevelRequirements
{
    public List<string> levels = new List<string>();

    public static LevelRequirements DeserializeJson(Boomlagoon.JSON.JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var result = new LevelRequirements();
        // A missing levels array leaves the list empty rather than null.
        var levelsArray = source.GetArray("levels");
        if (levelsArray != null)
        {
            foreach (var level in levelsArray)
            {
                result.levels.Add(level.Str);
            }
        }
        return result;
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        var storage = new Boomlagoon.JSON.JsonObject();
        storage.Add("_t", "LevelRequirements");
        var levelsArray = new Boomlagoon.JSON.JSONArray();
        foreach (var level in levels)
        {
            levelsArray.Add(level);
        }
        // The array is written even when empty, unlike the zero fields the other configs leave
        // out.
        storage.Add("levels", levelsArray);
        return storage;
    }
}
