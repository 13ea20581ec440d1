/*
 * Store prices and exchange tables: per-spell booster prices and counts, gold packs pairing gold
 * with rubies, star exchange rates and the starting ruby amount. Field initializers fill the lists
 * before the constructor body runs, and the constructor indexes them into lookup dictionaries
 * keyed by pack and by star count, then collects the booster spells from the price table. Booster
 * count and price lookups return 0 for spells not listed, while exchange lookups read the built
 * dictionaries directly.
 */
using System.Collections.Generic;

public class RubySetup : RubySetupAbstract
{
    /// <summary>
    /// All five spells cost 15.
    /// </summary>
    public DictionaryFixed<SpellKind, int> BoosterPrice = new DictionaryFixed<SpellKind, int>{
        {SpellKind.AddMoves, 15},
        {SpellKind.AddTime, 15},
        {SpellKind.Crystal, 15},
        {SpellKind.Removal, 15},
        {SpellKind.Chocolate, 15},
    };

    public DictionaryFixed<SpellKind, int> BoosterCount = new DictionaryFixed<SpellKind, int>{
        {SpellKind.AddMoves, 1},
        {SpellKind.AddTime, 1},
        {SpellKind.Crystal, 1},
        {SpellKind.Removal, 1},
        {SpellKind.Chocolate, 1},
    };

    public List<GoldPackConfig> goldExchangeRates = new List<GoldPackConfig>{
        new GoldPackConfig{
            // This pack sets no Pack, so its dictionary key is the default GoldPack value.
            Gold = 25000,
            Ruby = 25,
        },
        new GoldPackConfig{
            Pack = GoldPack.Pack50,
            Gold = 52500,
            Ruby = 50,
        },
        new GoldPackConfig{
            Pack = GoldPack.Pack100,
            Gold = 110000,
            Ruby = 100,
        },
        new GoldPackConfig{
            Pack = GoldPack.Pack200,
            Gold = 230000,
            Ruby = 200,
        },
        new GoldPackConfig{
            Pack = GoldPack.Pack500,
            Gold = 600000,
            Ruby = 500,
        },
        new GoldPackConfig{
            Pack = GoldPack.Pack1000,
            Gold = 1250000,
            Ruby = 1000,
        }
    };

    /// <summary>
    /// Each pair is a star count and its rate.
    /// </summary>
    public List<KeyValuePair<int, int>> starsExchangeRates = new List<KeyValuePair<int, int>> {
        new KeyValuePair<int, int>(2, 10),
        new KeyValuePair<int, int>(5, 25),
        new KeyValuePair<int, int>(10, 50),
        new KeyValuePair<int, int>(20, 100),
        new KeyValuePair<int, int>(30, 150),
        new KeyValuePair<int, int>(100, 400),
    };

    public DictionaryFixed<int, int> StarsExchangeRatesDict = new DictionaryFixed<int, int>();
    public DictionaryFixed<GoldPack, GoldPackConfig> GoldExchangeRatesDict = new DictionaryFixed<GoldPack, GoldPackConfig>();

    public List<SpellKind> Boosters;

    public RubySetup()
    {
        // Reads through the GoldExchangeRates property, which returns goldExchangeRates, already
        // filled by its initializer.
        foreach (var goldPack in GoldExchangeRates)
            GoldExchangeRatesDict.Add(goldPack.Pack, goldPack);

        foreach(var exchangeRate in StarsExchangeRates)
            StarsExchangeRatesDict.Add(exchangeRate.Key, exchangeRate.Value);
        
        Boosters = new List<SpellKind>();
        foreach (var booster in BoosterPrice)
            Boosters.Add(booster.Key);
    }

    public override int GetBoosterCount (SpellKind spellKind)
    {
        // Spells missing from the table give 0 instead of failing.
        if (BoosterCount.ContainsKey (spellKind))
            return BoosterCount [spellKind];
        return 0;
    }
    
    public override int GetBoosterPrice (SpellKind spellKind)
    {
        if (BoosterPrice.ContainsKey (spellKind))
            return BoosterPrice [spellKind];
        return 0;
    }

    public override List<GoldPackConfig> GoldExchangeRates
    {
        get {return goldExchangeRates;}
    }
    /// <summary>
    /// Returns the list itself, so a caller that changes it changes this setup's list.
    /// </summary>
    public override List<SpellKind> GetBoosters ()
    {
        return Boosters;
    }

    public override int GetStarsExchangeRate(int stars)
    {
        // Only star counts listed in starsExchangeRates have entries; e.g. 10 gives 50.
        return StarsExchangeRatesDict[stars];
    }

    public override GoldPackConfig GetGoldExchangeRate(GoldPack pack)
    {
        return GoldExchangeRatesDict[pack];
    }

    public override int StartingRubies() { return 55; }

    public override List<KeyValuePair<int, int>> StarsExchangeRates
    {
        get { return starsExchangeRates;}
    }

}
