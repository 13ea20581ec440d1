/*
 * Tests for what the player sees and hears: tutorial steps, HUD labels and bars, popups that stop
 * time, a campaign start, sounds written to Host.Log, item start animations and cloud timing.
 * Scene.Wait and Scene.Step move time forward, and popups are read back with Host.Popup<T>.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Builds the text of one tutorial step as a single row of three visible cells in which only
    /// the cell at index movable accepts a move, so Step("NoCombo", 0) allows only cell 0.
    /// </summary>
    static string Step(string tutorialKind, int movable)
    {
        var cells = Enumerable.Range(0, 3).Select(i => "{\"isVisible\":true" + (i == movable ? ",\"canMove\":true" : "") + "}");
        return "{\"tutorialKind\":\"" + tutorialKind + "\",\"rows\":[{\"cells\":[" + string.Join(",", cells) + "]}]}";
    }

    [Fact]
    public void ATwoStepTutorialAllowsOnlyItsCellsAndEndsAfterTwoMoves()
    {
        // With cheats turned off the tutorial runs from the start, and the Removal spell is not
        // offered during it.
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":100000,\"tutorialRandomSeed\":3,"
            + "\"tutorial\":[" + Step("NoCombo", 0) + "," + Step("Combo3", 1) + "]"), cheats: false);
        Assert.Equal("Place the item on an empty cell.", Host.Popup<TutorialScreen>().text);
        Assert.False(GlobalLogic.IsSpellAvailable(SpellKind.Removal));

        // Step one allows only cell 0, so the rock at (2,0) is refused and the rock at (0,0) is
        // taken, which moves the tutorial to its second text.
        Host.Place(2, 0, ItemKind.Rock);
        Assert.Equal(ItemKind.None, Host.At(2, 0));
        Host.Place(0, 0, ItemKind.Rock);
        Assert.Equal(ItemKind.Rock, Host.At(0, 0));
        Assert.Equal("Three alike next to each other merge into the next kind.", Host.Popup<TutorialScreen>().text);

        // Step two allows only cell 1, and once (1,0) is filled the tutorial ends, its popup
        // closes after one scene step and any cell can be used again.
        Host.Place(2, 0, ItemKind.Rock);
        Assert.Equal(ItemKind.None, Host.At(2, 0));
        Host.Place(1, 0, ItemKind.Rock);
        Assert.Null(game.tutorialStep);
        Scene.Step();
        Assert.Null(Host.Popup<TutorialScreen>());

        Host.Place(2, 0, ItemKind.Rock);
        Assert.Equal(ItemKind.Rock, Host.At(2, 0));
    }
}

public class ScreenCaseTests
{
    [Fact]
    public void TheHudShowsLevelMovesTimeGoalAndLegend()
    {
        // The time limit of 125 seconds shows as 2:05, and after one move out of a limit of 4 the
        // label reads 3 and the bar is filled to 3 / 4 = 0.75.
        var game = Host.Start(Host.Level("Je . . . ", "\"WinCondition\":\"DestroyAllJelly\",\"Index\":7,\"MoveLimit\":4,\"TimeLimit\":125"));
        var ui = The.ui;
        game.SetNextItem(ItemKind.Grass);

        Host.Place(3, 0, ItemKind.Rock);

        Assert.Equal("7", ui.levelLabel.text);
        Assert.Equal("3", ui.movesLabel.text);
        Assert.Equal(0.75f, ui.moves.fillAmount);
        Assert.Equal("2:05", ui.timerLabel.text);
        Assert.Equal("1", ui.destroyAllJellyPanel.count.text);
        Assert.True(ui.destroyAllJellyPanel.gameObject.activeSelf);
        Assert.False(ui.scoresPanel.gameObject.activeSelf);
        Assert.EndsWith("= Bush", ui.legend.label.text);
    }

    [Fact]
    public void PopupsPauseTheGameUntilTheResultPopup()
    {
        var game = Host.Start(Host.Level(". . . ", "\"WinCondition\":\"Scores\",\"TargetScore\":10,\"MoveLimit\":1"));

        // The mission popup sets timeScale to 0 while it is open, and closing it sets it back to
        // 1.
        The.ui.ShowObjectives();
        Assert.Equal(0, Time.timeScale);
        Assert.True(IngamePopup.PopupsShown());
        Host.Popup<MissionPopup>().Close();
        Assert.Equal(1, Time.timeScale);

        // The single allowed move ends the level, and the result popup appears without pausing
        // time or the game.
        Host.Place(0, 0, ItemKind.Grass);
        Scene.Wait(5);
        Assert.NotNull(Host.Popup<WinLevelPopup>());
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.Paused);
    }

    [Fact]
    public void WithoutTheTutorialFlagACampaignLevelStartsWhenItsMissionPopupCloses()
    {
        // Clearing the flags removes SHOW_TUTORIAL for this test, and the finally block adds it
        // back so later tests still have it.
        The.config.flags.Clear();
        try
        {
            var game = Host.Start(Host.Level(". . . ", "\"Campaign\":\"FirstCampaign\",\"Index\":3,\"WinCondition\":\"Scores\",\"TargetScore\":10,\"MoveLimit\":1"), GameKind.Campaign, cheats: false);
            // The campaign level waits until its mission popup has appeared, about a second in,
            // and has been closed.
            Assert.False(game.gameStarted);
            Scene.Wait(1.1f);
            Host.Popup<MissionPopup>().Close();
            Assert.True(game.gameStarted);
        }
        finally
        {
            The.config.flags.Add(Flag.SHOW_TUTORIAL);
        }
    }

    [Fact]
    public void SoundsArePlayedByKindAndLoopsCanBePausedAndStopped()
    {
        Host.Start(Host.Level("Be . Ro / . . . "));
        // The log is cleared after the level starts, so only sounds from the following steps are
        // compared.
        Host.Log.Clear();

        Host.Place(1, 0, ItemKind.Grass);
        Host.Place(2, 0, ItemKind.Removal);
        GameSounds.instance.PlayRepeatable(GameSounds.SoundType.Combo);
        GameSounds.instance.PlayRepeatable(GameSounds.SoundType.Combo);
        GameSounds.instance.PauseRepeatable(GameSounds.SoundType.Combo);
        GameSounds.instance.StopRepeatable(GameSounds.SoundType.Combo);

        // The second PlayRepeatable of the same loop adds no second combo entry, and the bear
        // moves after each of the two placements.
        Assert.Equal(new[] { "sound: prePlant", "sound: appearGrass", "sound: bearMovement", "sound: destroyRock", "sound: bearMovement", "sound: combo", "Pause", "Stop" },
            Host.Log.Where(line => line.StartsWith("sound") || line == "Pause" || line == "Stop").ToArray());
    }

    [Fact]
    public void ALoopPlaysAgainAfterTheLevelSceneIsLoadedAgain()
    {
        Host.Start(Host.Level(". "));
        GameSounds.instance.PlayRepeatable(GameSounds.SoundType.Combo);
        // The second Start loads the level scene again, and the loop is started again after that
        // reload.
        Host.Start(Host.Level(". "));

        GameSounds.instance.PlayRepeatable(GameSounds.SoundType.Combo);

        Assert.Contains("sound: combo", Host.Log);
    }

    [Fact]
    public void ItemsFireTheirStartAnimationByHowTheyWereMade()
    {
        Host.Start(Host.Level("Gr Gr . Ro "));

        // The merge makes a bush that fires the Combo Start trigger, and the rock loaded with the
        // level fires no trigger.
        Host.Place(2, 0, ItemKind.Grass);

        var bush = The.gameLogic.GetCell(2, 0).item.GetComponent<Animator>();
        Assert.Equal(new[] { "Combo Start" }, bush.triggers);
        Assert.Empty(The.gameLogic.GetCell(3, 0).item.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void CloudsComeAtOnceThenEveryEightToNineteenSeconds()
    {
        Host.Start(Host.Level(". "));
        // Counts the tween objects named as cloud clones in the scene.
        int Clouds() => Object.FindObjectsOfType<TweenPosition>().Count(t => t.name == "Cloud(Clone)");
        Assert.Equal(1, Clouds());

        // No new cloud has come by 7.9 seconds, and one more has come by 19.1 seconds.
        Scene.Wait(7.9f);
        Assert.Equal(1, Clouds());
        Scene.Wait(11.2f);
        Assert.Equal(2, Clouds());
    }
}
