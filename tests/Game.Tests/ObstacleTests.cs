/*
 * Tests for obstacles that react after each move: bears that walk or turn into crystals when boxed
 * in, the order in which bears move, diagonal bears, chocolate and ooze that spread or lose to
 * combos beside them, and double jelly. Most tests build a level grid, make one placement with
 * Host.Place, then check cells together with the obstacle counters kept on the game object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ObstacleTests
{
    [Fact]
    public void ABearInACorridorWalksAfterAMove()
    {
        // Row 1 is rocks except its last cell, so the bear at (0,0) can only walk along row 0, and
        // filling (4,1) makes it step to (1,0).
        Host.Start(Host.Level("Be . . . . / Ro Ro Ro Ro . "));

        Host.Place(4, 1, ItemKind.Rock);

        Assert.Equal(ItemKind.None, Host.At(0, 0));
        Assert.Equal(ItemKind.Bear, Host.At(1, 0));
    }
}

public class ObstacleCaseTests
{
    /// <summary>
    /// Casts the item on a cell to the type the test expects, and the cast throws if the cell holds
    /// another type.
    /// </summary>
    static T ItemAt<T>(int column, int row) where T : Item
    {
        return (T)The.gameLogic.GetCell(column, row).item;
    }

    [Fact]
    public void BoxedInBearsBecomeCrystalsThatMerge()
    {
        // The rock at (2,3) closes the last gap, so the lone bear at (0,0) turns into a single
        // crystal and the three bears of row 2 become crystals that merge into grass at (2,2).
        Host.Start(Host.Level("Be Ro . / Ro Ro Ro / Be Be Be / Ro Ro . "));

        Host.Place(2, 3, ItemKind.Rock);

        Assert.Equal(ItemKind.Crystal, Host.At(0, 0));
        Assert.Equal(ItemKind.None, Host.At(0, 2));
        Assert.Equal(ItemKind.None, Host.At(1, 2));
        Assert.Equal(ItemKind.Grass, Host.At(2, 2));
    }

    [Fact]
    public void BearsWithFewerFreeNeighboursMoveFirstAndTrappedOnesLast()
    {
        // The bears are made directly without a level, so only the free neighbour counts 0, 3 and
        // 1 matter to the comparer.
        var bears = new List<Bear>();
        foreach (var free in new[] { 0, 3, 1 })
        {
            var bear = new GameObject("Bear").AddComponent<Bear>();
            bear.freeNeighbours = free;
            bears.Add(bear);
        }

        bears.Sort(new BearPriorityComparer());

        // Sorting orders them by fewer free neighbours first and puts the trapped bear with 0
        // last.
        Assert.Equal(new[] { 1, 3, 0 }, bears.ConvertAll(b => b.freeNeighbours));
    }

    [Fact]
    public void ADiagonalBearLooksOnlyAtTheCorners()
    {
        // From (0,0) the only corner neighbour inside this 3 by 2 grid is (1,1), so that is where
        // the diagonal bear must go.
        Host.Start(Host.Level("Bd . . / . . . "));

        Host.Place(2, 0, ItemKind.Rock);

        Assert.Equal(ItemKind.DiagonalBear, Host.At(1, 1));
    }

    [Fact]
    public void ChocolateSpreadsOneCellATurnUnlessAComboBesideItHitIt()
    {
        // Merging the grass on row 1 is a combo beside the chocolate at (0,0) and (1,0), so both
        // are cleared and nothing spreads this turn, leaving a count of 1.
        var game = Host.Start(Host.Level("Ch Ch . Ch / Gr Gr . . / . . . . "));

        Host.Place(2, 1, ItemKind.Grass);
        Assert.Equal(ItemKind.None, Host.At(0, 0));
        Assert.Equal(ItemKind.None, Host.At(1, 0));
        Assert.Equal(1, game.chocolateCount);

        // A rock makes no combo, so the remaining chocolate spreads by one cell and the count
        // becomes 2.
        Host.Place(0, 2, ItemKind.Rock);
        Assert.Equal(2, game.chocolateCount);
    }

    [Fact]
    public void OozeLosesALifePerComboAndSpreadsWithOneLifeLessOnlyAboveOneLife()
    {
        // The three-life ooze is at (0,0) and the one-life ooze at (0,2), and the rock at (2,2)
        // makes no combo near either of them.
        var game = Host.Start(Host.Level("Oz3 . . / . . . / Oz1 . . "));
        var ooze = ItemAt<ChocolateOoze>(0, 0);

        Host.Place(2, 2, ItemKind.Rock);
        Assert.Equal(3, game.oozeCount);
        Assert.Equal(ItemKind.None, Host.At(1, 2));
        // The clone may appear on either free side of (0,0), so the test takes whichever of the
        // two cells holds it.
        var clone = game.GetCell(1, 0).item.kind == ItemKind.ChocolateOoze ? ItemAt<ChocolateOoze>(1, 0) : ItemAt<ChocolateOoze>(0, 1);
        Assert.Equal(2, clone.lives);

        // Each neighbouring combo takes one life: after two hits the label reads 1 and the ooze
        // stays, and the third hit removes it.
        ooze.OnNeighbourCombo();
        ooze.OnNeighbourCombo();
        Assert.Equal("1", ooze.livesLabel.text);
        Assert.Equal(ItemKind.ChocolateOoze, Host.At(0, 0));
        ooze.OnNeighbourCombo();
        Assert.Equal(ItemKind.None, Host.At(0, 0));
        Assert.Equal(2, game.oozeCount);
    }

    [Fact]
    public void RemovingAnOozeLeavesTheChocolateGoal()
    {
        // The goal is to destroy all chocolate, and removing the ooze must not count toward it.
        var game = Host.Start(Host.Level("Ch Ro Oz1 . ", "\"WinCondition\":\"DestroyAllChocolate\",\"MoveLimit\":20"));

        Host.Place(2, 0, ItemKind.Removal);
        // Two seconds of scene time pass so that any delayed end of the game would show before
        // gameFinished is read.
        Scene.Wait(2);

        Assert.Equal(ItemKind.None, Host.At(2, 0));
        Assert.Equal(0, game.oozeCount);
        Assert.Equal(1, game.chocolateCount);
        Assert.False(game.gameFinished);
    }

    [Fact]
    public void DoubleJellyNeedsTwoCombosBeside()
    {
        // The double jelly at (3,0) counts as one jelly, and the merge at (2,0) beside it only
        // turns it into a single jelly.
        var game = Host.Start(Host.Level("Gr Gr . J2 "));
        Assert.Equal(1, game.jellyCount);

        Host.Place(2, 0, ItemKind.Grass);
        Assert.Equal(ItemKind.Jelly, Host.At(3, 0));
        Assert.Equal(1, game.jellyCount);

        ItemAt<Jelly>(3, 0).OnNeighbourCombo();
        Assert.Equal(ItemKind.None, Host.At(3, 0));
        Assert.Equal(0, game.jellyCount);
    }
}
