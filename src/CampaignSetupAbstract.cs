/// <summary>
/// The campaigns, their order and which are open from the start.
/// </summary>
public abstract class CampaignSetupAbstract
{
    public abstract Campaign GetNextCampaign(Campaign campaign);
    public abstract Campaign GetPrevCampaign(Campaign campaign);
    public abstract DictionaryFixed<Campaign, CampaignConfig> Campaigns { get; }
    public abstract bool IsUnlockedByDefault(CampaignConfig campaignConfig);
}
