/// <summary>
/// An amount of rubies, or of boosters of one spell.
/// </summary>
public class Reward
{
    public RewardType type;
    public int amount;
    public SpellKind spell;

    public Reward(RewardType type, int amount, SpellKind spell = SpellKind.None)
    {
        this.type = type;
        this.amount = amount;
        this.spell = spell;
    }
}
