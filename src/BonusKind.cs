/// <summary>
/// Kinds of bonus, used as keys for the bonus setup's GetBonus.
/// </summary>
public enum BonusKind
{
    VipBonusRubies,
    ChainedBonus,
    RegistrationBonus,
}
