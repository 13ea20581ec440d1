using System;
using UnityEngine;

/// <summary>
/// A booster's count and price. Buy spends the price in rubies for RubySetup's count of it (and
/// casts it when useNow); Use casts a held one. A spell that does not stack is not bought while
/// one is held.
/// </summary>
public class BuySpellPopup : IngamePopup
{
    public SpellKind spell;
    public bool useNow;

    public static void ShowPopup(SpellKind spell, bool useNow = true, Action onClose = null)
    {
        var popup = Show<BuySpellPopup>(Describe(spell), onClose);
        popup.spell = spell;
        popup.useNow = useNow;
    }

    private static string Describe(SpellKind spell)
    {
        return Localization.Get("Spell" + spell) + ": x" + GlobalLogic.GetBoosterCount(spell) + ", " + The.rubySetup.GetBoosterPrice(spell) + " [ruby]";
    }

    public void Buy()
    {
        int price = The.rubySetup.GetBoosterPrice(spell);
        if (!spell.Stackable() && GlobalLogic.GetBoosterCount(spell) > 0)
        {
            Debug.Log(Localization.Get("SpellHeld"));
            return;
        }
        if (Wealth.Get(WealthType.RUBIES) < price)
        {
            Debug.Log(Localization.Get("NotEnoughRubies"));
            return;
        }
        Wealth.Consume(WealthType.RUBIES, price, TransactionType.Purchase);
        GlobalLogic.AddBoosterCount(spell, The.rubySetup.GetBoosterCount(spell));
        if (useNow)
            Use();
        else
            Close();
    }

    public void Use()
    {
        if (GlobalLogic.CanCastNow(spell))
            The.gameLogic.CastBooster(spell);
        Close();
    }
}
