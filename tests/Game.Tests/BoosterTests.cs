/*
 * Tests of boosters: each starts a level through Host, then drives booster buttons, buy popups or
 * direct casts, and checks rubies, booster stock, the waiting item and the button labels.
 * Host.Start gives a fresh save unless told otherwise, so rubies begin at 55.
 */
using UnityEngine;
using Xunit;

public class BoosterTests
{
    /// <summary>
    /// The board is one empty row of three cells under Host's default goal, with grass waiting
    /// before the crystal is bought.
    /// </summary>
    [Fact]
    public void BuyingACrystalFromItsButtonSpendsRubiesAndCastsIt()
    {
        var game = Host.Start(Host.Level(". . . "));
        var button = BoosterButton.GetBoosterButton(SpellKind.Crystal);
        game.SetNextItem(ItemKind.Grass);

        // The click is expected to open the BuySpellPopup that the next line finds and buys
        // through.
        button.SendMessage("OnClick");
        Host.Popup<BuySpellPopup>().Buy();

        // A crystal costs 15, so 55 - 15 = 40. The bought crystal is cast at once: it replaces the
        // grass, leaves no stock and counts as one used booster, and the label still shows the
        // price.
        Assert.Equal(40, Host.Progress.rubies);
        Assert.Equal(ItemKind.Crystal, game.nextItem.GetKind());
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Crystal));
        Assert.Equal("15 [ruby]", button.priceLabel.text);
        Assert.Equal(1, game.UsedBoostersCount());
    }
}

public class BoosterCaseTests
{
    [Fact]
    public void ASpellIsAvailableFromItsCampaignIndexAndWhenTheGameAllowsIt()
    {
        // Index 1, Host's default, in FirstCampaign is expected to unlock both spells, while index
        // 0 or the Update campaign locks the crystal.
        var game = Host.Start(Host.Level("Ch . . ", "\"Campaign\":\"FirstCampaign\",\"WinCondition\":\"Scores\",\"TargetScore\":100000"));
        game.SetNextItem(ItemKind.Grass);
        Assert.True(GlobalLogic.IsSpellAvailable(SpellKind.Crystal));
        Assert.True(GlobalLogic.IsSpellAvailable(SpellKind.Chocolate));

        The.level.Index = 0;
        Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Crystal));
        The.level.Index = 1;
        The.level.Campaign = Campaign.Update;
        Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Crystal));
        The.level.Campaign = Campaign.FirstCampaign;

        // Holding a crystal blocks another crystal, while a removal is refused once the waiting
        // item is cleared.
        game.SetNextItem(ItemKind.Crystal);
        Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Crystal));
        Assert.True(GlobalLogic.IsSpellAvailable(SpellKind.Removal));
        game.nextItem.Clear();
        Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Removal));
    }

    [Fact]
    public void EachSpellHasItsEffectAndTakesOneBooster()
    {
        // Five cells, 5 moves and 60 seconds, with one of each spell in stock so every cast below
        // has a booster to take.
        var game = Host.Start(Host.Level("Ch . . . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":100000,\"MoveLimit\":5,\"TimeLimit\":60"));
        foreach (var spell in new[] { SpellKind.AddMoves, SpellKind.AddTime, SpellKind.Removal, SpellKind.Chocolate })
            Host.Progress.boosters[spell] = 1;

        game.CastBooster(SpellKind.AddMoves);
        game.CastBooster(SpellKind.AddTime);
        game.CastBooster(SpellKind.Removal);
        // AddMoves is expected to add 10 moves (5 to 15) and AddTime 30 seconds (60 to 90).
        Assert.Equal(15, game.MovesLeft);
        Assert.Equal(90, game.TimeLeft);
        Assert.Equal(ItemKind.Removal, game.nextItem.GetKind());

        game.CastBooster(SpellKind.Chocolate);
        // Five moves on the last cell alternate rock and removal and end on a rock. The chocolate
        // count stays at 1, the one from the board, until a rock on the next cell raises it to 2.
        for (int i = 0; i < 5; i++)
            Host.Place(4, 0, i % 2 == 0 ? ItemKind.Rock : ItemKind.Removal);
        Assert.Equal(1, game.chocolateCount);
        Host.Place(3, 0, ItemKind.Rock);
        Assert.Equal(2, game.chocolateCount);
        Assert.Equal(4, game.UsedBoostersCount());
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Chocolate));
    }

    [Fact]
    public void NothingIsCastWithoutStockNorBoughtWithoutRubiesOrWhileANonStackableIsHeld()
    {
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":100000,\"MoveLimit\":5"));
        game.SetNextItem(ItemKind.Grass);
        // Crystal stock is zero, so the cast must leave the grass waiting.
        game.CastBooster(SpellKind.Crystal);
        Assert.Equal(ItemKind.Grass, game.nextItem.GetKind());

        Host.Progress.boosters[SpellKind.AddMoves] = 1;
        // One AddMoves is already held, so the buy is refused and the 55 rubies stay.
        BuySpellPopup.ShowPopup(SpellKind.AddMoves, false);
        Host.Popup<BuySpellPopup>().Buy();
        Assert.Equal(55, Host.Progress.rubies);

        // Ten rubies are less than the crystal's price of 15, so rubies and stock stay unchanged.
        Host.Progress.rubies = 10;
        BuySpellPopup.ShowPopup(SpellKind.Crystal, false);
        Scene.Step();
        Host.Popup<BuySpellPopup>().Buy();
        Assert.Equal(10, Host.Progress.rubies);
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Crystal));
    }

    [Fact]
    public void TheButtonsShowTheirSpellCountOrPriceAndHideTheLimitsALevelLacks()
    {
        // The level has a time limit but no move limit, so the AddMoves button is expected to be
        // hidden and the AddTime one shown.
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":100000,\"TimeLimit\":60"));
        game.SetNextItem(ItemKind.Grass);

        Assert.False(GameObject.Find("BoosterAddMoves"));
        Assert.True(GameObject.Find("BoosterAddTime"));
        var crystal = BoosterButton.GetBoosterButton(SpellKind.Crystal);
        Assert.Equal("BoosterCrystal", crystal.icon.spriteName);
        Assert.True(crystal.pricePanel.activeSelf);

        // With stock, the button shows the count as x1 and hides its price panel. Holding a
        // crystal switches its icon to the BoosterCrystal0 sprite.
        GlobalLogic.AddBoosterCount(SpellKind.Crystal, 1);
        Assert.Equal("x1", crystal.countLabel.text);
        Assert.False(crystal.pricePanel.activeSelf);

        game.SetNextItem(ItemKind.Crystal);
        Assert.Equal("BoosterCrystal0", crystal.icon.spriteName);
    }
}
