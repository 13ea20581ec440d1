using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests
{
    public static string File;

    public static EditorGui Open(string board)
    {
        Scene.Clear();
        ServerLevels.admin = true;
        File = Path.GetTempFileName();
        System.IO.File.WriteAllText(File, Host.Level(board));
        var editor = Scene.BuildEditor(Scene.LoadLevel(System.IO.File.ReadAllText(File)), File);
        Scene.Step();
        return editor;
    }

    public static void Press(string text)
    {
        Scene.Step(new FrameInput { press = text });
    }

    /// <summary>A press on the editor's grid cell; cells are 70 pixels under the 60-pixel header.</summary>
    public static void PressCell(int column, int row)
    {
        Scene.Step(new FrameInput { at = new Vector2(column * 70 + 35, 60 + row * 70 + 35) });
    }

    public static CellConfig Saved(int column, int row)
    {
        var level = LevelConfig.Deserialize(System.IO.File.ReadAllText(File), new GameObject("Saved").AddComponent<LevelConfig>());
        return level.GetCell(column, row);
    }

    [Fact]
    public void PaintingACellSavesTheLevelFile()
    {
        Open(". . / . Ro ");

        Press("Bush");
        PressCell(1, 0);

        Assert.Equal(ItemKind.Bush, Saved(1, 0).startItem);
        Assert.Equal(ItemKind.Rock, Saved(1, 1).startItem);
    }
}

public class EditorCaseTests
{
    [Fact]
    public void TheAvailabilityBrushTogglesAndAKindBrushMakesTheCellAvailableAgain()
    {
        EditorTests.Open(". . ");

        EditorTests.Press("Available");
        EditorTests.PressCell(0, 0);
        Assert.False(EditorTests.Saved(0, 0).isAvalable);

        EditorTests.Press("Castle");
        EditorTests.PressCell(0, 0);
        Assert.True(EditorTests.Saved(0, 0).isAvalable);
        Assert.Equal(ItemKind.Castle, EditorTests.Saved(0, 0).startItem);
    }

    [Fact]
    public void TutorialStepsAreAddedWithOneRowPerBoardRowAndTheirTogglesSaved()
    {
        var editor = EditorTests.Open(". . . / . . . ");
        EditorTests.Press("Tutorial");

        EditorTests.Press("+");
        EditorTests.Press("+");
        EditorTests.Press("2");
        EditorTests.Press("can move");
        EditorTests.Press("-");
        EditorTests.Press("1");
        EditorTests.Press("visible");

        var tutorial = ((LevelConfig)editor.level).tutorial;
        Assert.Single(tutorial);
        Assert.Equal(2, tutorial[0].rows.Count);
        Assert.Equal(3, tutorial[0].rows[1].cells.Count);
        Assert.True(tutorial[0].rows[0].cells[0].isVisible);
        Assert.Contains("\"isVisible\":true", System.IO.File.ReadAllText(EditorTests.File));
    }

    [Fact]
    public void TheRowButtonsRandomizeClearAndResetARow()
    {
        EditorTests.Open("Ro ## / . . ");
        EditorTests.Press("Shift");

        EditorTests.Press("R");
        Assert.Equal(ItemKind.Grass, EditorTests.Saved(1, 0).startItem);
        Assert.True(EditorTests.Saved(1, 0).isAvalable);
        EditorTests.Press("C");
        Assert.Equal(ItemKind.None, EditorTests.Saved(0, 0).startItem);

        EditorTests.Press("Down");
        Assert.Equal(ItemKind.None, EditorTests.Saved(0, 1).startItem);
    }

    [Fact]
    public void NewMakesANineByNineEmptyLevel()
    {
        var editor = EditorTests.Open(". ");

        EditorTests.Press("New");

        var level = (LevelConfig)editor.level;
        Assert.Equal(9, level.numberOfRows);
        Assert.Equal(9, level.rows.Count);
        Assert.All(level.rows, row => Assert.Equal(9, row.cells.Count));
        Assert.Equal(ItemKind.None, EditorTests.Saved(8, 8).startItem);
    }

    [Fact]
    public void OptionsClampTheSizeAndPlayStartsTheGameOnTheLevel()
    {
        var editor = EditorTests.Open(". . ");
        EditorTests.Press("Options");
        Scene.Step(new FrameInput { typeLabel = "Rows", typeValue = "12" });
        EditorTests.Press("BuildTargetItemsSomewhere");
        EditorTests.Press("+");
        Scene.Step(new FrameInput { typeLabel = "X", typeValue = "1" });
        Assert.Equal(9, ((LevelConfig)editor.level).numberOfRows);
        Assert.Equal(WinCondition.BuildTargetItemsSomewhere, editor.level.WinCondition);
        Assert.Equal(1, editor.level.TargetCandies[0].x);
        Assert.Contains("\"x\":1", System.IO.File.ReadAllText(EditorTests.File));

        Scene.Step(new FrameInput { typeLabel = "Rows", typeValue = "1" });
        EditorTests.Press("Play");
        Scene.BuildGame(The.nextLevel, The.gameKind);
        Scene.Step();

        Assert.Equal(GameKind.Editor, The.gameKind);
        Assert.Equal(2, The.level.numberOfColumns);
        Assert.True(The.gameLogic.gameStarted);
    }
}
