/*
 * Defines the campaign order and unlock rules. The constructor registers only FirstCampaign, with
 * no requirements. The next and previous lookups link FirstCampaign and Update as a two-step chain
 * and return None for anything else.
 */
using System.Collections.Generic;
using hg.ApiWebKit.extensions;

public class CampaignSetup : CampaignSetupAbstract
{
    public DictionaryFixed<Campaign, CampaignConfig> campaigns;

    public CampaignSetup()
    {
        campaigns = new DictionaryFixed<Campaign, CampaignConfig>();

        campaigns.Add(Campaign.FirstCampaign, new CampaignConfig
        {
            Campaign = Campaign.FirstCampaign,
            Requirements = new List<Campaign>()
        });
    }

    public override Campaign GetNextCampaign(Campaign campaign)
    {
        switch (campaign)
        {
            case Campaign.FirstCampaign: return Campaign.Update;
            default: return Campaign.None;
        }
    }

    public override Campaign GetPrevCampaign(Campaign campaign)
    {
        switch (campaign)
        {
            case Campaign.Update: return Campaign.FirstCampaign;
            default: return Campaign.None;
        }
    }

    public override DictionaryFixed<Campaign, CampaignConfig> Campaigns
    {
        get { return campaigns; }
    }

    public override bool IsUnlockedByDefault(CampaignConfig campaignConfig)
    {
        // Only a config whose Campaign is FirstCampaign counts as unlocked from the start, so a
        // config for Update returns false.
        return campaignConfig.Campaign == Campaign.FirstCampaign;
    }
}
