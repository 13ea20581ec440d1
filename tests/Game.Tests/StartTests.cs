/*
 * Checks that a level started from a three by three text grid has its three items on the diagonal,
 * every other cell empty and counted as empty, the game started and an item waiting.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheHostSceneStartsALevelWithItsItemsAndAWaitingItem()
    {
        var game = Host.Start(Host.Level("Gr . . / . Bu . / . . Ro"));

        Assert.Equal(ItemKind.Grass, Host.At(0, 0));
        Assert.Equal(ItemKind.Bush, Host.At(1, 1));
        Assert.Equal(ItemKind.Rock, Host.At(2, 2));
        for (int column = 0; column < 3; column++)
            for (int row = 0; row < 3; row++)
                if (column != row)
                    Assert.Equal(ItemKind.None, Host.At(column, row));
        // Nine cells minus the three placed items gives 6 empty cells.
        Assert.Equal(6, game.emptyCells);
        Assert.True(game.gameStarted);
        Assert.True(game.nextItem.HasItem());
    }
}
