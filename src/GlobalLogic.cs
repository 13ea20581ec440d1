using System;
using hg.ApiWebKit.extensions;
using UnityEngine;

/// <summary>
/// The player's boosters, rewards and failures, kept in The.progress.
/// </summary>
public static class GlobalLogic
{
    private static Progress Progress
    {
        get { return The.progress as Progress; }
    }

    public static int GetBoosterCount(SpellKind spell)
    {
        int count;
        return Progress != null && Progress.boosters.TryGetValue(spell, out count) ? count : 0;
    }

    /// <summary>
    /// The platform is told of the new count, as its booster buttons show it.
    /// </summary>
    public static void AddBoosterCount(SpellKind spell, int delta)
    {
        Progress.boosters[spell] = GetBoosterCount(spell) + delta;
        if (IntegrationCallbacks.UpdateBoosterButton != null)
            IntegrationCallbacks.UpdateBoosterButton.DynamicInvoke(spell);
    }

    /// <summary>
    /// A spell is available from the level index that SpellSetup gives it in the level's campaign
    /// (a campaign or spell it does not list: never), and when the game allows it now.
    /// </summary>
    public static bool IsSpellAvailable(SpellKind spell)
    {
        DictionaryFixed<SpellKind, int> spells;
        int fromIndex;
        if (!The.spellSetup.AvailableSpells.TryGetValue(The.level.Campaign, out spells) || !spells.TryGetValue(spell, out fromIndex))
            return false;
        return The.level.Index >= fromIndex && The.gameLogic.IsSpellAvailable(spell);
    }

    public static bool CanCastNow(SpellKind spell)
    {
        return GetBoosterCount(spell) > 0 && IsSpellAvailable(spell);
    }

    /// <summary>
    /// Every win gives GoldSetup's rubies at the level's stars, and the first pass the once-only ones
    /// too.
    /// </summary>
    public static void ApplyReward(LevelConfigAbstract level, bool isFirstPass)
    {
        lfloat everyWin;
        if (!GoldSetup.RubyRewardForMissionEveryWin.TryGetValue(level.Campaign, out everyWin))
            return;
        int stars = ProgressLogic.GetStars(level);
        float reward = everyWin.Evaluate(stars);
        lfloat once;
        if (isFirstPass && GoldSetup.RubyRewardForMissionOnce.TryGetValue(level.Campaign, out once))
            reward += once.Evaluate(stars);
        Wealth.Add(WealthType.RUBIES, (int)Math.Round(reward), TransactionType.Reward);
    }

    public static void UpdateTimesFailed(LostCondition lostCondition)
    {
        if (Progress == null)
            return;
        var key = Progress.LevelKey(The.level.Campaign, The.level.Index);
        int times;
        Progress.timesFailed.TryGetValue(key, out times);
        Progress.timesFailed[key] = times + 1;
    }

    /// <summary>
    /// The limit grows by the level's bonus share for every full interval of failures: bonus 0.1
    /// and interval 2 give 20 moves 22 after two failures.
    /// </summary>
    public static int GetLimitUsingDynamicDifficulty(LevelConfigAbstract level, int limit)
    {
        if (level.dynamicDifficultyFailInterval == 0 || Progress == null)
            return limit;
        int times;
        Progress.timesFailed.TryGetValue(Progress.LevelKey(level.Campaign, level.Index), out times);
        int steps = (int)Math.Floor(times / level.dynamicDifficultyFailInterval);
        return (int)Math.Round(limit * (1 + level.dynamicDifficultyBonus * steps));
    }

    /// <summary>
    /// The global cheats belong to the map scene, which is not part of this build.
    /// </summary>
    public static void Cheats()
    {
    }
}
