/*
 * Checks fixed setup data and enum helpers without starting a level: booster prices in the ruby
 * shop, the default gold pack, the order of campaigns and which one is unlocked, the lobby address
 * override, booster stacking, goal kinds, the merge ladder and sprite names.
 */
using Xunit;

public class SetupCaseTests
{
    [Fact]
    public void AnUnknownSpellHasNoPriceNorCountAndTheFirstGoldPackIsTheDefaultOne()
    {
        // A spell missing from the ruby setup gets price 0 and count 0 and is not listed among the
        // boosters.
        Assert.Equal(0, The.rubySetup.GetBoosterPrice(SpellKind.Killer));
        Assert.Equal(0, The.rubySetup.GetBoosterCount(SpellKind.Killer));
        Assert.DoesNotContain(SpellKind.Killer, The.rubySetup.GetBoosters());
        Assert.Equal(25000, The.rubySetup.GetGoldExchangeRate(default(GoldPack)).Gold);
        // The default value of GoldPack is Pack25, so default(GoldPack) above asks for the rate of
        // that pack.
        Assert.Equal(GoldPack.Pack25, default(GoldPack));
    }

    [Fact]
    public void CampaignsRunFirstThenUpdateAndOnlyTheFirstIsOpenAtStart()
    {
        var setup = The.campaignSetup;

        // The campaigns form a two-item chain, and asking past either end gives Campaign.None.
        Assert.Equal(Campaign.Update, setup.GetNextCampaign(Campaign.FirstCampaign));
        Assert.Equal(Campaign.None, setup.GetNextCampaign(Campaign.Update));
        Assert.Equal(Campaign.FirstCampaign, setup.GetPrevCampaign(Campaign.Update));
        Assert.Equal(Campaign.None, setup.GetPrevCampaign(Campaign.FirstCampaign));
        Assert.True(setup.IsUnlockedByDefault(setup.Campaigns[Campaign.FirstCampaign]));
        // A new config for the Update campaign is not unlocked at the start.
        Assert.False(setup.IsUnlockedByDefault(new CampaignConfig { Campaign = Campaign.Update }));
    }

    [Fact]
    public void TheLobbyAddressComesFromTheConfigWhenSet()
    {
        Assert.Equal("http://lobby.example:8080/cop/rest/", The.setup.LobbyServerAddress);
        // Setting the config field takes priority over the address from the setup.
        The.config.lobbyServerAddress = "http://127.0.0.1:9000/";
        try
        {
            Assert.Equal("http://127.0.0.1:9000/", The.setup.LobbyServerAddress);
        }
        finally
        {
            // Writing string.Empty back keeps the override out of later tests.
            The.config.lobbyServerAddress = string.Empty;
        }
    }

    [Theory]
    [InlineData(SpellKind.AddMoves, false)]
    [InlineData(SpellKind.Crystal, true)]
    public void OnlyTheLimitBoostersDoNotStack(SpellKind spell, bool stackable)
    {
        Assert.Equal(stackable, spell.Stackable());
    }

    [Theory]
    [InlineData(WinCondition.Scores, false)]
    [InlineData(WinCondition.DestroyAllOoze, true)]
    public void OnlyTheDestroyGoalsAreDestroyGoals(WinCondition condition, bool destroy)
    {
        Assert.Equal(destroy, condition.IsDestroy());
    }

    [Fact]
    public void TheMergeLadderRunsFromGrassToCastle()
    {
        // Castle is the top of the ladder and Grass the bottom, and kinds outside the ladder such
        // as Bear have no upgrade.
        Assert.Equal(ItemKind.Castle, ItemKind.Mansion.GetUpgrade());
        Assert.Equal(ItemKind.None, ItemKind.Castle.GetUpgrade());
        Assert.Equal(ItemKind.None, ItemKind.Bear.GetUpgrade());
        Assert.Equal(ItemKind.None, ItemKind.Grass.GetDowngrade());
        Assert.Equal(ItemKind.Mansion, ItemKind.Castle.GetDowngrade());
        Assert.False(ItemKind.Grass.CanBeSuper());
        Assert.True(ItemKind.Castle.CanBeSuper());
        Assert.Equal(0f, ItemKind.Castle.GetWeight());
        Assert.Equal("Combo Start", CreationSource.Combo.GetAnimationTrigger());
        Assert.Equal(string.Empty, CreationSource.Animation.GetAnimationTrigger());
    }

    [Fact]
    public void SpritesAreNamedAfterTheKindWithSuperAndJellyExceptions()
    {
        // Super sprites add the Super prefix, except for grass, and both jelly kinds use sprite
        // names that differ from their kind names.
        Assert.Equal("Tree", GameLogic.GetSprite(ItemKind.Tree));
        Assert.Equal("SuperTree", GameLogic.GetSprite(ItemKind.Tree, true));
        Assert.Equal("Grass", GameLogic.GetSprite(ItemKind.Grass, true));
        Assert.Equal("Jelly3", GameLogic.GetSprite(ItemKind.Jelly));
        Assert.Equal("Jelly4", GameLogic.GetSprite(ItemKind.Jelly2));
    }
}
