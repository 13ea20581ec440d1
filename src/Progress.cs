/*
 * Holds a player's save: rubies, lives, booster counts and, per level key, the best score and the
 * number of failures. It is built either as a fresh default or from saved JSON. ProgressLogic
 * looks levels up with the same LevelKey string, so any code that fills the dictionaries must
 * build keys through LevelKey too.
 */
using System.Collections.Generic;

/// <summary>
/// Rubies, lives, boosters held, and per level (campaign and index) whether it was completed, its
/// best score and how often it failed.
/// </summary>
public class Progress : ProgressAbstract
{
    public int rubies;
    public int lives;
    public Dictionary<SpellKind, int> boosters = new Dictionary<SpellKind, int>();
    public Dictionary<string, int> bestScores = new Dictionary<string, int>();
    public Dictionary<string, int> timesFailed = new Dictionary<string, int>();

    public static string LevelKey(Campaign campaign, int index)
    {
        // An enum turns into its member name here, so level 1 of FirstCampaign gets the key
        // "FirstCampaign:1".
        return campaign + ":" + index;
    }

    public static Progress CreateDefaultSave()
    {
        return new Progress { rubies = The.rubySetup.StartingRubies(), lives = 5 };
    }

    /// <summary>
    /// {"rubies": 55, "lives": 5, "boosters": [{"spell": "Crystal", "count": 1}],
    /// "levels": [{"Campaign": "FirstCampaign", "Index": 1, "completed": true, "score": 500, "timesFailed": 2}]}
    /// </summary>
    public static Progress Deserialize(string json)
    {
        var source = Boomlagoon.JSON.JsonObject.Parse(json);
        if (source == null)
        {
            // Text that does not parse as a JSON object gives null rather than an empty save.
            return null;
        }
        var result = new Progress { rubies = (int)source.GetLong("rubies"), lives = (int)source.GetLong("lives") };
        var boostersArray = source.GetArray("boosters");
        if (boostersArray != null)
        {
            foreach (var booster in boostersArray)
            {
                // Enum.Parse throws on a spell name that SpellKind does not define, while a
                // missing boosters array is simply skipped.
                var spell = (SpellKind)System.Enum.Parse(typeof(SpellKind), booster.Obj.GetString("spell"));
                result.boosters[spell] = (int)booster.Obj.GetLong("count");
            }
        }
        var levelsArray = source.GetArray("levels");
        if (levelsArray != null)
        {
            foreach (var level in levelsArray)
            {
                var campaign = (Campaign)System.Enum.Parse(typeof(Campaign), level.Obj.GetString("Campaign"));
                var key = LevelKey(campaign, (int)level.Obj.GetLong("Index"));
                // Only completed levels get a best score, so a key in bestScores also marks the
                // level as completed. In the example, FirstCampaign:1 gets 500 there and 2 in
                // timesFailed.
                if (level.Obj.GetBoolean("completed"))
                    result.bestScores[key] = (int)level.Obj.GetLong("score");
                // Failure counts are kept for every listed level, completed or not; if a key
                // appears twice, the later entry wins.
                result.timesFailed[key] = (int)level.Obj.GetLong("timesFailed");
            }
        }
        return result;
    }
}
