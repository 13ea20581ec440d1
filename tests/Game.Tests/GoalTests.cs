/*
 * Tests of winning and losing. Levels started through Host are played with forced placements,
 * frame steps and timed waits. The tests then check the end of the game, the spell offers, the
 * saved progress, stars, rewards and dynamic difficulty. Rubies begin at the 55 of a fresh save.
 */
using Xunit;

public class GoalTests
{
    /// <summary>
    /// These keys set level 3 of FirstCampaign, with the second and third stars at two and four
    /// times the target score.
    /// </summary>
    const string Campaign = "\"Campaign\":\"FirstCampaign\",\"Index\":3,\"secondStarKoef\":2,\"thirdStarKoef\":4,";

    [Fact]
    public void WinningACampaignScoresLevelMarksItCompletedAndGivesTheReward()
    {
        // Cheats are off and the kind is Campaign, so a mission popup is expected after about a
        // second and must be closed before the move.
        var game = Host.Start(Host.Level(". . . ", Campaign + "\"WinCondition\":\"Scores\",\"TargetScore\":10,\"MoveLimit\":1"), GameKind.Campaign, cheats: false);
        Scene.Wait(1.1f);
        Host.Popup<MissionPopup>().Close();

        Host.Place(0, 0, ItemKind.Grass);
        Scene.Wait(4);

        // The one grass must reach the target of 10. The best score is stored under
        // FirstCampaign:3, and 10 is below 2 * 10 = 20, so one star. Rubies end at 55 plus a
        // reward of 5.
        Assert.True(ProgressLogic.IsLevelCompleted(The.level));
        Assert.Equal(10, Host.Progress.bestScores["FirstCampaign:3"]);
        Assert.Equal(1, ProgressLogic.GetStars(The.level));
        Assert.Equal(55 + 2 + 3, Host.Progress.rubies);
        Assert.Equal(4, Host.Progress.lives);
        Assert.NotNull(Host.Popup<WinLevelPopup>());
    }

    [Fact]
    public void RunningOutOfMovesAndDecliningTheOfferLosesTheLevel()
    {
        var game = Host.Start(Host.Level(". . . ", Campaign + "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"MoveLimit\":1"), GameKind.Campaign);
        Scene.Wait(1.1f);
        Host.Popup<MissionPopup>().Close();

        // The only move misses 1000 points, so AddMoves is offered. Closing it and stepping a
        // frame loses the level and counts one failure.
        Host.Place(0, 0, ItemKind.Grass);
        Assert.Equal(SpellKind.AddMoves, Host.Popup<BuySpellPopup>().spell);
        Host.Popup<BuySpellPopup>().Close();
        Scene.Step();

        Assert.True(game.gameFinished);
        Assert.Equal("No moves left!\nYou did not score 1000 points.", Host.Popup<LiveLostPopup>().text);
        Assert.Equal(1, Host.Progress.timesFailed["FirstCampaign:3"]);
    }
}

public class GoalCaseTests
{
    /// <summary>
    /// Each row gives a board, a goal and one placement that must meet it. A third grass beside two
    /// builds the bush, and a removal clears the rock, jelly, chocolate or one-life ooze cell.
    /// </summary>
    [Theory]
    [InlineData("Gr Gr . ", "\"WinCondition\":\"BuildTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Bush\",\"Count\":1}]", ItemKind.Grass, 2, 0)]
    [InlineData("Gr Gr . ", "\"WinCondition\":\"BuildTargetItemsSomewhere\",\"TargetCandies\":[{\"ItemKind\":\"Bush\",\"Count\":1,\"x\":2}]", ItemKind.Grass, 2, 0)]
    [InlineData("Ro . . ", "\"WinCondition\":\"DestroyTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Rock\",\"Count\":1}]", ItemKind.Removal, 0, 0)]
    [InlineData(". Ro . ", "\"WinCondition\":\"DestroyTargetItemsSomewhere\",\"TargetCandies\":[{\"ItemKind\":\"Rock\",\"Count\":1,\"x\":1}]", ItemKind.Removal, 1, 0)]
    [InlineData("Je . . ", "\"WinCondition\":\"DestroyAllJelly\"", ItemKind.Removal, 0, 0)]
    [InlineData("Ch . . ", "\"WinCondition\":\"DestroyAllChocolate\"", ItemKind.Removal, 0, 0)]
    [InlineData("Oz1 . . ", "\"WinCondition\":\"DestroyAllOoze\"", ItemKind.Removal, 0, 0)]
    public void EachGoalIsWonWhenItIsMet(string board, string goal, ItemKind move, int column, int row)
    {
        var game = Host.Start(Host.Level(board, goal));
        Assert.False(game.gameEnded);

        Host.Place(column, row, move);

        Assert.True(game.gameEnded);
    }

    [Fact]
    public void ABuildTargetCountsOnlyItsKindAndOnlyAtItsMarkedCell()
    {
        // The target sits at (2,1). A Somewhere goal needs both that cell and that kind, and true
        // as the last argument stops it fitting. BuildTargetItems ignores the position, and
        // DestroyTargetItems fits with true.
        var target = new ItemCount { ItemKind = ItemKind.Bush, Count = 1, x = 2, y = 1 };

        Assert.True(target.Fits(WinCondition.BuildTargetItemsSomewhere, ItemKind.Bush, 2, 1, false));
        Assert.False(target.Fits(WinCondition.BuildTargetItemsSomewhere, ItemKind.Bush, 1, 1, false));
        Assert.False(target.Fits(WinCondition.BuildTargetItemsSomewhere, ItemKind.Tree, 2, 1, false));
        Assert.False(target.Fits(WinCondition.BuildTargetItemsSomewhere, ItemKind.Bush, 2, 1, true));
        Assert.True(target.Fits(WinCondition.BuildTargetItems, ItemKind.Bush, 0, 0, false));
        Assert.True(target.Fits(WinCondition.DestroyTargetItems, ItemKind.Bush, 0, 0, true));
    }

    [Fact]
    public void MovesOutIsReportedBeforeAFullBoard()
    {
        Host.Start(Host.Level(". Ro ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"MoveLimit\":1"));

        // On two cells with one move, the rock spends the last move and fills the board, and the
        // moves-out offer must come first.
        Host.Place(0, 0, ItemKind.Rock);

        Assert.Equal(SpellKind.AddMoves, Host.Popup<BuySpellPopup>().spell);
    }

    [Fact]
    public void ABoughtRemovalKeepsAFullBoardAliveAndDecliningLoses()
    {
        var game = Host.Start(Host.Level(". Ro ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"ItemGenerator\":[{\"ItemKind\":\"Rock\",\"Count\":1}]"));
        // With no move limit and a rock generator, the full board offers a removal at 15 rubies.
        // After the buy the game goes on with the removal waiting.
        Host.Place(0, 0, ItemKind.Rock);
        Scene.Step();

        Host.Popup<BuySpellPopup>().Buy();
        Scene.Wait(2);
        Assert.False(game.gameFinished);
        Assert.Equal(ItemKind.Removal, game.nextItem.GetKind());
        Assert.Equal(55 - 15, Host.Progress.rubies);

        // The first Place uses the held removal. The next rock fills the board again, and
        // declining the offer loses with the full-board text.
        Host.Place(0, 0);
        Host.Place(0, 0, ItemKind.Rock);
        Scene.Step();
        Host.Popup<BuySpellPopup>().Close();
        Scene.Step();
        Assert.True(game.gameFinished);
        Assert.StartsWith("The board is full!", Host.Popup<LiveLostPopup>().text);
    }

    [Fact]
    public void MovesBoughtOnTheMoveThatFillsTheBoardAreAddedAndRemovalIsOfferedNext()
    {
        var game = Host.Start(Host.Level(". Ro ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"MoveLimit\":1"));
        Host.Place(0, 0, ItemKind.Rock);

        // Buying on the filling move gives 0 + 10 = 10 moves, and a frame later the full board
        // brings the removal offer.
        Host.Popup<BuySpellPopup>().Buy();
        Scene.Step();

        Assert.False(game.gameFinished);
        Assert.Equal(10, game.MovesLeft);
        Assert.Equal(SpellKind.Removal, Host.Popup<BuySpellPopup>().spell);
    }

    [Fact]
    public void AHeldBoosterIsOfferedForUseAndUsingItGoesOn()
    {
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"MoveLimit\":1"));
        Host.Progress.boosters[SpellKind.AddMoves] = 1;

        Host.Place(0, 0, ItemKind.Rock);
        // With AddMoves in stock, the offer is a SpellPopup that uses the booster rather than a
        // buy.
        Host.Popup<SpellPopup>().Use();
        Scene.Step();

        Assert.False(game.gameFinished);
        Assert.Equal(10, game.MovesLeft);
    }

    [Fact]
    public void ParkedScoreIsFlushedBeforeALossAndAReachedTargetIsNotLost()
    {
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":100,\"MoveLimit\":1"));
        // The cell holds 100 points not yet counted. The last move must flush them within 1.5
        // seconds and reach the 100 target, so no spell is offered and the game is not lost.
        game.GetCell(2, 0).cachedScore = 100;

        Host.Place(0, 0, ItemKind.Rock);
        Scene.Wait(1.5f);

        Assert.Equal(100, game.score);
        Assert.Null(Host.Popup<BuySpellPopup>());
        Assert.False(game.gameFinished);
    }

    [Fact]
    public void TheClockRunsOnlyWhilePlayingAndATimedLevelIsLostWhenItEnds()
    {
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":1000,\"TimeLimit\":65"));
        Assert.Equal("1:05", The.ui.timerLabel.text);
        The.ui.ShowMenu();
        // While the pause menu is open, ten seconds pass with the clock unchanged. After resuming,
        // 66 seconds exceed the 65 left, so it reads 0:00 and AddTime is offered.
        Scene.Wait(10);
        Assert.Equal("1:05", The.ui.timerLabel.text);
        Host.Popup<LevelPausePopup>().Resume();

        Scene.Wait(66);

        Assert.Equal("0:00", The.ui.timerLabel.text);
        Assert.Equal(SpellKind.AddTime, Host.Popup<BuySpellPopup>().spell);
    }

    [Fact]
    public void StarsRewardAndDynamicDifficultyFollowTheProgress()
    {
        Host.Start(Host.Level(". . . ", "\"Campaign\":\"FirstCampaign\",\"Index\":3,\"secondStarKoef\":2,\"thirdStarKoef\":4,\"TargetScore\":100,"
            + "\"MoveLimit\":20,\"dynamicDifficultyBonus\":0.1,\"dynamicDifficultyFailInterval\":2"));
        var level = The.level;
        Assert.Equal(0, ProgressLogic.GetStars(level));
        // With target 100 the stars need 200 and 400. The best of 250 and 150 is kept, which gives
        // two stars.
        ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 3, 250);
        ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 3, 150);
        Assert.Equal(2, ProgressLogic.GetStars(level));

        // The flag true is expected to add 3 + 5 rubies, and false 3.
        GlobalLogic.ApplyReward(level, true);
        Assert.Equal(55 + 3 + 5, Host.Progress.rubies);
        GlobalLogic.ApplyReward(level, false);
        Assert.Equal(55 + 3 + 5 + 3, Host.Progress.rubies);

        // With a fail interval of 2, one failure keeps the limit at 20. After a second failure, a
        // restart that keeps the save must give 20 + 20 * 0.1 = 22 moves.
        GlobalLogic.UpdateTimesFailed(LostCondition.MovesOut);
        Assert.Equal(20, GlobalLogic.GetLimitUsingDynamicDifficulty(level, 20));
        GlobalLogic.UpdateTimesFailed(LostCondition.MovesOut);
        Host.Start(Host.Level(". . . ", "\"Campaign\":\"FirstCampaign\",\"Index\":3,\"MoveLimit\":20,\"dynamicDifficultyBonus\":0.1,\"dynamicDifficultyFailInterval\":2"), GameKind.Campaign, newPlayer: false);
        Assert.Equal(22, The.gameLogic.MoveLimit);
    }
}
