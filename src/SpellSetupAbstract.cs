/// <summary>
/// Per campaign, each spell and the level index from which it is available.
/// </summary>
public abstract class SpellSetupAbstract
{
    public DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>> AvailableSpells;
}
