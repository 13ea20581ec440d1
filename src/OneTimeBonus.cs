using System.Collections.Generic;

/// <summary>
/// A reward given once.
/// </summary>
public class OneTimeBonus : Bonus
{
    public OneTimeBonus(string id, Reward reward) : base(id, new List<Reward> { reward })
    {
    }
}
