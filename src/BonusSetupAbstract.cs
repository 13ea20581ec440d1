/// <summary>
/// The bonuses a player can be given.
/// </summary>
public abstract class BonusSetupAbstract
{
    public abstract Bonus GetBonus(BonusKind bonusKind);
}
