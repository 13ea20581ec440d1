using System;
using System.Collections.Generic;

/// <summary>
/// The boosters on sale with their counts and prices; Buy opens the purchase of the chosen one.
/// </summary>
public class SpellShopPopup : IngamePopup
{
    public SpellKind spell;

    public static void ShowPopup(SpellKind spell, Action onClose)
    {
        var lines = new List<string>();
        foreach (var booster in The.rubySetup.GetBoosters())
            lines.Add(Localization.Get("Spell" + booster) + " x" + GlobalLogic.GetBoosterCount(booster) + " " + The.rubySetup.GetBoosterPrice(booster) + " [ruby]");
        var popup = Show<SpellShopPopup>(string.Join("; ", lines), onClose);
        popup.spell = spell;
    }

    public void Buy()
    {
        Close();
        BuySpellPopup.ShowPopup(spell, false);
    }
}
