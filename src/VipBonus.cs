using System.Collections.Generic;

/// <summary>
/// The reward a VIP player is given.
/// </summary>
public class VipBonus : Bonus
{
    public VipBonus(string id, Reward reward) : base(id, new List<Reward> { reward })
    {
    }
}
