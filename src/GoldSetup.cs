/*
 * Maps campaigns to lfloat ruby rewards, with one table for a mission's one-time reward and one
 * for every win; each holds only a FirstCampaign entry.
 */
using System.Collections.Generic;
using hg.ApiWebKit.extensions;

public static class GoldSetup
{
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionOnce = new Dictionary<Campaign, lfloat>()
    {
        { Campaign.FirstCampaign, (lfloat)new qfloat(1f, 2f, 0f) },
    };
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionEveryWin = new Dictionary<Campaign, lfloat>()
    {
        { Campaign.FirstCampaign, (lfloat)new qfloat(1f, 1f, 0f) },
    };
}
