/*
 * Holds the settings every level shares. Subclasses supply the serialized form, a structure hash
 * and the goal texts shown in the popups. IsMoveLimit and IsTimeLimit treat zero or below as no
 * limit, so a level can have both limits, either one or neither.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What every level holds besides its board: goal, limits, targets, generator, tutorial, campaign
/// place and the star and difficulty factors.
/// </summary>
public abstract class LevelConfigAbstract : MonoBehaviour
{
    public float secondStarKoef;
    public float thirdStarKoef;
    public float fourthStarKoef;

    /// <summary>
    /// Each entry is matched against build and destroy events by ItemCount.Fits.
    /// </summary>
    public List<ItemCount> TargetCandies = new List<ItemCount>();
    public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();
    public List<TutorialStep> tutorial = new List<TutorialStep>();
    public int tutorialRandomSeed;

    public int IndexTotal;
    public Campaign Campaign;
    public Campaign CampaignOriginal;
    public int Index;
    public int IndexOriginal;

    public int TargetScore;
    public int TargetScore2;
    public int TargetScore3;

    public string author;
    public string authorEmail;
    public string id;
    public string description;

    public WinCondition WinCondition;
    public int MoveLimit;
    public int TimeLimit;
    public int version;
    public int patchVersion;
    public string IntroScene;
    public LevelRequirements requirements;
    public LevelDifficultyCategory levelDifficultyCategory;
    /// <summary>
    /// GetLimitUsingDynamicDifficulty adds this share of the limit once per full FailInterval of
    /// failures: 0.1 with interval 3 turns 30 moves into 33 after three failures.
    /// </summary>
    public float dynamicDifficultyBonus;
    /// <summary>
    /// Zero switches dynamic difficulty off and leaves the limit as it is.
    /// </summary>
    public float dynamicDifficultyFailInterval;

    public bool IsMoveLimit
    {
        get { return MoveLimit > 0; }
    }

    public bool IsTimeLimit
    {
        get { return TimeLimit > 0; }
    }

    public abstract string Serialize();
    public abstract string GetStructureHash();
    public abstract string GetFullTargetText();
    public abstract string GetShortTargetText();
    public abstract string GetLostTargetText(LostCondition lostCondition);
}
