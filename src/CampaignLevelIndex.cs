/// <summary>
/// The number a level shows: its index in its campaign.
/// </summary>
public static class CampaignLevelIndex
{
    public static int GetLevelNumber(Campaign campaign, int index)
    {
        return index;
    }

    public static int GetLevelNumber(LevelConfigAbstract level)
    {
        return GetLevelNumber(level.Campaign, level.Index);
    }
}
