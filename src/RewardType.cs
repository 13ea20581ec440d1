/// <summary>
/// What a Reward hands out: rubies, or boosters of one spell.
/// </summary>
public enum RewardType
{
    RUBIES,
    BOOSTER,
}
