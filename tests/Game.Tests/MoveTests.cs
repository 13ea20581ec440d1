/*
 * Tests that play the game through the test host and check merges, scoring, move counting and the
 * queue of waiting items. Each test builds a level from a text grid with
 * Host.Start(Host.Level(...)), acts on it, then reads cells back with Host.At and counters from
 * the returned game or The singletons. Host.Place puts an item straight onto a cell, while
 * Scene.Click goes through the same input path as the player.
 */
using System.Collections.Generic;
using Xunit;

public class MoveTests
{
    [Fact]
    public void PlacingAThirdGrassMergesTheGroupIntoABushOnTheClickedCell()
    {
        // Slashes separate rows and spaces separate cells, so grass starts at (0,0) and (1,0) and
        // (2,0) completes the row.
        var game = Host.Start(Host.Level("Gr Gr . / . . . "));
        game.SetNextItem(ItemKind.Grass);
        int score = game.score;

        // The first click on an empty cell only selects it, as the next assert shows, and the item
        // is planted by a second click on the same cell.
        Scene.Click(2, 0);
        Assert.Equal(ItemKind.None, Host.At(2, 0));
        Scene.Click(2, 0);

        Assert.Equal(ItemKind.Bush, Host.At(2, 0));
        Assert.Equal(ItemKind.None, Host.At(0, 0));
        Assert.Equal(ItemKind.None, Host.At(1, 0));
        // The expected score is the starting score plus 40, written as two parts, so changing
        // either scoring amount breaks this line.
        Assert.Equal(score + 10 + 30, game.score);
        Assert.Equal(1, game.moves);
        // The label shows the limit minus moves made rather than the move count, so 19 here is a
        // limit of 20 minus the one move.
        Assert.Equal("19", The.ui.movesLabel.text);
    }
}

public class MoveCaseTests
{
    [Fact]
    public void AMergeWhoseResultCompletesAnotherGroupChains()
    {
        // The new bush at (2,0) touches the bushes at (2,1) and (1,1), so a second merge turns the
        // three of them into a tree at (2,0).
        Host.Start(Host.Level("Gr Gr . / . Bu Bu "));

        Host.Place(2, 0, ItemKind.Grass);

        Assert.Equal(ItemKind.Tree, Host.At(2, 0));
        Assert.Equal(ItemKind.None, Host.At(1, 1));
    }

    [Fact]
    public void FourOrMoreMakeASuperItemAndCastlesNeverMerge()
    {
        // Grass at (0,0), (1,0) and (3,0) plus the placed one makes a group of four, which gives a
        // super bush, while the three castles on row 1 stay as they are.
        Host.Start(Host.Level("Gr Gr . Gr / Ca Ca . . "));

        Host.Place(2, 0, ItemKind.Grass);
        Host.Place(2, 1, ItemKind.Castle);

        Assert.Equal(ItemKind.Bush, Host.At(2, 0));
        Assert.True(The.gameLogic.GetCell(2, 0).item.super);
        Assert.Equal(ItemKind.Castle, Host.At(0, 1));
        Assert.Equal(ItemKind.Castle, Host.At(2, 1));
    }

    [Fact]
    public void ACrystalJoinsTheMostValuableGroupOrMakesGrassWithCrystalsOnly()
    {
        // At (2,0) the crystal can join either the grass pair or the tree pair, and the hut result
        // with the grass left in place shows the tree pair was chosen, while at (2,2) only
        // crystals are around and they become grass.
        Host.Start(Host.Level("Gr Gr . Tr Tr / . . . . . / Cr Cr . . . "));

        Host.Place(2, 0, ItemKind.Crystal);
        Host.Place(2, 2, ItemKind.Crystal);

        Assert.Equal(ItemKind.Hut, Host.At(2, 0));
        Assert.Equal(ItemKind.Grass, Host.At(0, 0));
        Assert.Equal(ItemKind.Grass, Host.At(2, 2));
    }

    [Fact]
    public void FourCrystalsAloneMakeGrassThatIsNeverSuper()
    {
        // Four crystals give plain grass, and the score grows by 10 only.
        var game = Host.Start(Host.Level("Cr Cr . Cr "));
        int score = game.score;

        Host.Place(2, 0, ItemKind.Crystal);

        Assert.Equal(ItemKind.Grass, Host.At(2, 0));
        Assert.False(The.gameLogic.GetCell(2, 0).item.super);
        Assert.Equal(score + 10, game.score);
    }

    [Fact]
    public void ThePreviewOfACrystalOnlyGroupShowsGrass()
    {
        // Crystals sit at (0,0), (2,0) and (1,1), so selecting the empty (1,0) previews a group of
        // four crystals without placing anything.
        var game = Host.Start(Host.Level("Cr . Cr / . Cr . "));
        game.SetNextItem(ItemKind.Crystal);

        Scene.Click(1, 0);

        Assert.EndsWith("Crystal + Crystal + Crystal + Crystal = Grass", The.ui.legend.label.text);
    }

    [Fact]
    public void TheMovePresetComesFirstAndRandomFallsBackToTheGenerator()
    {
        // The second argument adds level settings: the preset hands out a rock and then a random
        // item, and the generator can only produce huts.
        Host.Start(Host.Level("Ro . . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,"
            + "\"movePreset\":[{\"ItemKind\":\"Rock\",\"Count\":1},{\"ItemKind\":\"Random\",\"Count\":1}],"
            + "\"ItemGenerator\":[{\"ItemKind\":\"Hut\",\"Count\":1}]"));

        Assert.Equal(ItemKind.Rock, The.gameLogic.nextItem.GetKind());
        // Place without a kind uses the item that is waiting, which is the preset rock.
        Host.Place(1, 0);
        Assert.Equal(ItemKind.Hut, The.gameLogic.nextItem.GetKind());
    }

    [Fact]
    public void TheGeneratorKeepsOffsetIntervalAndLimit()
    {
        // With these arguments Bush is drawn second and fourth and never after its second draw,
        // and every other draw falls back to the default Grass.
        var chance = new WeightedChance(ItemKind.Grass);
        chance.Add(ItemKind.Bush, 1, 1, 2, 2);
        var draws = new List<ItemKind>();
        for (int i = 0; i < 7; i++)
            draws.Add((ItemKind)chance.GetValue());

        Assert.Equal(new[] { ItemKind.Grass, ItemKind.Bush, ItemKind.Grass, ItemKind.Bush, ItemKind.Grass, ItemKind.Grass, ItemKind.Grass }, draws);
    }

    [Fact]
    public void RemovalTakesAnOccupiedItemAndCountsTheMoveButLeavesAnEmptyCell()
    {
        // Removal on the empty cell (1,0) changes nothing and counts no move, and the Removal
        // stays waiting for the next placement.
        var game = Host.Start(Host.Level("Ro . . "));

        Host.Place(1, 0, ItemKind.Removal);
        Assert.Equal(ItemKind.None, Host.At(1, 0));
        Assert.Equal(0, game.moves);

        // The waiting Removal now hits the rock, so the cell clears, one move is counted and a
        // different item is queued.
        Host.Place(0, 0);
        Assert.Equal(ItemKind.None, Host.At(0, 0));
        Assert.Equal(1, game.moves);
        Assert.NotEqual(ItemKind.Removal, game.nextItem.GetKind());
    }

    [Fact]
    public void APlateStoresTheWaitingItemAndSwapsItBackWithoutAMove()
    {
        // Putting the hut on the plate at (0,0) stores it inside the plate instead of filling the
        // cell.
        var game = Host.Start(Host.Level("Pl . . "));

        Host.Place(0, 0, ItemKind.Hut);
        var plate = (Plate)The.gameLogic.GetCell(0, 0).item;
        Assert.Equal(ItemKind.Hut, plate.storedKind);

        // The plate stays selected, so the next click on it acts at once.
        game.SetNextItem(ItemKind.Bush);
        Scene.Click(0, 0);
        Assert.Equal(ItemKind.Bush, plate.storedKind);
        Assert.Equal(ItemKind.Hut, game.nextItem.GetKind());

        // A Removal clicked on the plate leaves the stored bush alone, and after all three actions
        // the move count is still 0.
        game.SetNextItem(ItemKind.Removal);
        Scene.Click(0, 0);
        Assert.Equal(ItemKind.Bush, plate.storedKind);
        Assert.Equal(0, game.moves);
    }
}
