using System.Collections.Generic;

/// <summary>
/// Rewards given one a day in order, over a chain of length days.
/// </summary>
public class ChainedBonus : Bonus
{
    public int length;

    public ChainedBonus(string id, List<Reward> rewards, int length) : base(id, rewards)
    {
        this.length = length;
    }
}
