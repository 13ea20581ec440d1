/*
 * Tests of level and progress data. A full level read through the setup must serialize back to the
 * same text. Partial JSON is checked for kept values, enum fallbacks, padding and errors from
 * Check, the goal texts, reading progress and saving a board in play.
 */
using UnityEngine;
using Xunit;

public class LevelDataTests
{
    static string Cell(string kind)
    {
        return "{\"_t\":\"CellConfig\",\"isAvalable\":true,\"isPassable\":true,\"startItem\":\"" + kind + "\",\"startColor\":\"None\",\"lives\":1}";
    }

    /// <summary>
    /// Every object carries a _t tag and every key, because the round trip compares whole strings.
    /// </summary>
    static readonly string Json = "{\"_t\":\"LevelConfig\",\"numberOfColumns\":3,\"numberOfRows\":2,\"numberOfColours\":4,"
        + "\"movePreset\":[{\"_t\":\"ItemCount\",\"ItemKind\":\"Grass\",\"Count\":2}],"
        + "\"rows\":[{\"_t\":\"Row\",\"cells\":[" + Cell("Grass") + "," + Cell("None") + "," + Cell("Rock") + "]},"
        + "{\"_t\":\"Row\",\"cells\":[" + Cell("None") + "," + Cell("None") + "," + Cell("None") + "]}],"
        + "\"secondStarKoef\":1.5,\"thirdStarKoef\":2,\"fourthStarKoef\":3,"
        + "\"TargetCandies\":[{\"_t\":\"ItemCount\",\"ItemKind\":\"Rock\",\"Count\":1,\"x\":2,\"y\":1}],"
        + "\"ItemGenerator\":[{\"_t\":\"ItemGeneratorConfig\",\"ItemKind\":\"Bush\",\"Count\":5,\"Offset\":1,\"Interval\":2,\"Limit\":3}],"
        + "\"tutorial\":[{\"_t\":\"TutorialStep\",\"rows\":[{\"_t\":\"TutorialRow\",\"cells\":[{\"_t\":\"TutorialCell\",\"isVisible\":true,\"canMove\":true}]}],\"tutorialKind\":\"Combo3\"}],"
        + "\"tutorialRandomSeed\":7,\"IndexTotal\":12,\"Campaign\":\"FirstCampaign\",\"CampaignOriginal\":\"Update\",\"Index\":1,\"IndexOriginal\":2,"
        + "\"TargetScore\":500,\"author\":\"me\",\"authorEmail\":\"me@example.com\",\"id\":\"level\",\"description\":\"a test\","
        + "\"WinCondition\":\"Scores\",\"MoveLimit\":20,\"TimeLimit\":90,\"version\":3,\"patchVersion\":1,\"IntroScene\":\"Intro\","
        + "\"requirements\":{\"_t\":\"LevelRequirements\",\"levels\":[\"FirstCampaign:1\"]},"
        + "\"levelDifficultyCategory\":\"None\",\"dynamicDifficultyBonus\":0.5,\"dynamicDifficultyFailInterval\":2}";

    [Fact]
    public void ALevelReadThroughTheSetupIsWrittenBackAsItWasRead()
    {
        LevelConfigAbstract result;
        var level = The.setup.DeserializeLevelConfig(Json, new GameObject("Level"), out result);

        Assert.Same(level, result);
        Assert.Equal(Json, level.Serialize());
    }
}

public class LevelDataCaseTests
{
    static LevelConfig Read(string json)
    {
        var level = Scene.LoadLevel(json);
        The.levelAbstract = level;
        return level;
    }

    [Fact]
    public void MissingKeysKeepStarFactorsAndListsAndGiveNoneForEnums()
    {
        // The first read sets values that the second, partial read must not overwrite.
        var level = Read("{\"secondStarKoef\":1.5,\"TargetCandies\":[{\"ItemKind\":\"Rock\",\"Count\":1}],\"WinCondition\":\"Scores\"}");
        Host.Log.Clear();

        // An unknown goal name must become None and log an enum parse error.
        LevelConfig.Deserialize("{\"WinCondition\":\"NoSuchGoal\",\"Campaign\":\"\"}", level);

        Assert.Equal(1.5f, level.secondStarKoef);
        Assert.Single(level.TargetCandies);
        Assert.Equal(WinCondition.None, level.WinCondition);
        Assert.Equal(Campaign.None, level.Campaign);
        Assert.Contains(Host.Log, line => line.StartsWith("Error: Enum parse error"));
    }

    [Fact]
    public void CheckPadsTheRowsAndCellsThatTheOffsetsNeed()
    {
        // With offsets of 1 on a 3 by 2 level, Check must give 3 rows of 4 cells, with cell (0,0)
        // at rows[1].cells[1].
        var level = Read("{\"numberOfColumns\":3,\"numberOfRows\":2,\"offsetX\":1,\"offsetY\":1,\"WinCondition\":\"Scores\",\"TargetScore\":10}");

        level.Check();

        Assert.Equal(3, level.rows.Count);
        Assert.All(level.rows, row => Assert.Equal(4, row.cells.Count));
        Assert.Same(level.rows[1].cells[1], level.GetCell(0, 0));
    }

    [Theory]
    [InlineData("\"WinCondition\":\"Scores\"", "Score should be positive: 0")]
    [InlineData("\"WinCondition\":\"BuildTargetItemsSomewhere\",\"TargetCandies\":[{\"ItemKind\":\"Bush\",\"Count\":1,\"x\":5}]", "Bad target item position: 5:0")]
    [InlineData("\"WinCondition\":\"DestroyAllJelly\"", "No jelly found on field")]
    public void CheckLogsEachWinConditionProblem(string goal, string problem)
    {
        var level = Read("{\"numberOfColumns\":2,\"numberOfRows\":2," + goal + "}");
        Host.Log.Clear();

        level.Check();

        Assert.Contains(Host.Log, line => line.StartsWith("Error: Invalid win condition") && line.Contains(problem));
    }

    [Fact]
    public void TheFullTextNamesTheScoreAndTheMoves()
    {
        var level = Read("{\"WinCondition\":\"Scores\",\"TargetScore\":500,\"MoveLimit\":20}");

        Assert.Equal("Score 500 points in 20 moves.", level.GetFullTargetText());
    }

    [Fact]
    public void TheShortTextMergesTargetsOfOneKind()
    {
        // Rock targets of 1 and 2 are expected to merge into 3.
        var level = Read("{\"WinCondition\":\"DestroyTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Rock\",\"Count\":1},{\"ItemKind\":\"Rock\",\"Count\":2}]}");

        Assert.Equal("Destroy 3 [Rock] rocks", level.GetShortTargetText());
    }

    [Fact]
    public void TheLostTextPutsTheReasonAboveTheGoal()
    {
        var level = Read("{\"WinCondition\":\"Scores\",\"TargetScore\":500}");

        Assert.Equal("No moves left!\nYou did not score 500 points.", level.GetLostTargetText(LostCondition.MovesOut));
    }

    [Fact]
    public void ProgressIsReadFromItsJson()
    {
        // Each entry of levels is keyed Campaign:Index, here FirstCampaign:4. The last assertion
        // checks the 55 rubies of a default save.
        var progress = (Progress)The.setup.DeserializeProgress("{\"rubies\":7,\"lives\":2,\"boosters\":[{\"spell\":\"Crystal\",\"count\":3}],"
            + "\"levels\":[{\"Campaign\":\"FirstCampaign\",\"Index\":4,\"completed\":true,\"score\":90,\"timesFailed\":1}]}");

        Assert.Equal(7, progress.rubies);
        Assert.Equal(2, progress.lives);
        Assert.Equal(3, progress.boosters[SpellKind.Crystal]);
        Assert.Equal(90, progress.bestScores["FirstCampaign:4"]);
        Assert.Equal(1, progress.timesFailed["FirstCampaign:4"]);
        Assert.Equal(55, ((Progress)The.setup.CreateDefaultSave()).rubies);
    }

    [Fact]
    public void TheBoardInPlayIsSavedAsALevelWithWhatIsLeft()
    {
        var game = Host.Start(Host.Level("Ro . / . ## "));
        // The bush spends one of the 20 default moves, so the saved level must keep the board as
        // it is now, its unavailable cell included, and 19 moves.
        Host.Place(1, 0, ItemKind.Bush);

        var saved = game.SaveLevelState();

        Assert.Equal(ItemKind.Rock, saved.GetCell(0, 0).startItem);
        Assert.Equal(ItemKind.Bush, saved.GetCell(1, 0).startItem);
        Assert.False(saved.GetCell(1, 1).isAvalable);
        Assert.Equal(19, saved.MoveLimit);
    }
}
