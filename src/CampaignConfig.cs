using System.Collections.Generic;

/// <summary>
/// A campaign and the campaigns to finish before it opens.
/// </summary>
public class CampaignConfig
{
    public Campaign Campaign;
    public List<Campaign> Requirements;
}
