/// <summary>
/// Campaign identifiers, with None as value zero for no campaign.
/// </summary>
public enum Campaign
{
    None = 0,
    FirstCampaign,
    Update,
}
