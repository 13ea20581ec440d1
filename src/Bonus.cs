using System.Collections.Generic;

/// <summary>
/// A bonus under an id with its rewards.
/// </summary>
public abstract class Bonus
{
    public string id;
    public List<Reward> rewards;

    protected Bonus(string id, List<Reward> rewards)
    {
        this.id = id;
        this.rewards = rewards;
    }
}
