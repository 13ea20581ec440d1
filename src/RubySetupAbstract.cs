using System.Collections.Generic;

/// <summary>
/// Prices in rubies: boosters, gold packs, the stars exchange and the rubies a new player starts with.
/// </summary>
public abstract class RubySetupAbstract
{
    public abstract int GetBoosterCount(SpellKind spellKind);
    public abstract int GetBoosterPrice(SpellKind spellKind);
    public abstract List<GoldPackConfig> GoldExchangeRates { get; }
    public abstract List<SpellKind> GetBoosters();
    public abstract int GetStarsExchangeRate(int stars);
    public abstract GoldPackConfig GetGoldExchangeRate(GoldPack pack);
    public abstract int StartingRubies();
    public abstract List<KeyValuePair<int, int>> StarsExchangeRates { get; }
}
