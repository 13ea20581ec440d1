using System;

/// <summary>
/// Offers a held booster: Use casts it, Close declines.
/// </summary>
public class SpellPopup : IngamePopup
{
    public SpellKind spell;

    public static void ShowPopup(SpellKind spell, Action onClose)
    {
        var popup = Show<SpellPopup>(Localization.Get("Spell" + spell) + ": x" + GlobalLogic.GetBoosterCount(spell), onClose);
        popup.spell = spell;
    }

    public void Use()
    {
        if (GlobalLogic.CanCastNow(spell))
            The.gameLogic.CastBooster(spell);
        Close();
    }
}
