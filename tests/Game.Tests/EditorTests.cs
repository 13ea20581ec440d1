/*
 * Editor tests. EditorHost writes a level to a temporary file, builds the editor scene on it and
 * steps frames with presses by text or by grid cell. Saved reads that file back, so its assertions
 * check what the editor wrote to disk, not what it holds in memory.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Opens levels in the example host's editor scene and presses its controls.</summary>
static class EditorHost
{
    public static string File;

    /// <summary>
    /// When json is given it is written as is, so a level lacking rows can be tried. Otherwise
    /// Host.Level turns the board into JSON. The level is loaded from the file just written, and
    /// one frame is stepped before returning.
    /// </summary>
    public static EditorGui Open(string board, string json = null)
    {
        Scene.Clear();
        ServerLevels.admin = true;
        File = Path.GetTempFileName();
        System.IO.File.WriteAllText(File, json ?? Host.Level(board));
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
        // The press aims at the cell's middle: column 1, row 0 gives (1*70+35, 60+0+35) = (105,
        // 95).
        Scene.Step(new FrameInput { at = new Vector2(column * 70 + 35, 60 + row * 70 + 35) });
    }

    /// <summary>
    /// Each call parses the file again into a new LevelConfig, so it sees only the last save.
    /// </summary>
    public static CellConfig Saved(int column, int row)
    {
        var level = LevelConfig.Deserialize(System.IO.File.ReadAllText(File), new GameObject("Saved").AddComponent<LevelConfig>());
        return level.GetCell(column, row);
    }
}

public class EditorTests
{
    [Fact]
    public void PaintingACellSavesTheLevelFile()
    {
        // On the 2 by 2 board, painting (1,0) must save the bush there and keep the rock at (1,1).
        EditorHost.Open(". . / . Ro ");

        EditorHost.Press("Bush");
        EditorHost.PressCell(1, 0);

        Assert.Equal(ItemKind.Bush, EditorHost.Saved(1, 0).startItem);
        Assert.Equal(ItemKind.Rock, EditorHost.Saved(1, 1).startItem);
    }
}

public class EditorCaseTests
{
    [Fact]
    public void TheAvailabilityBrushTogglesAndAKindBrushMakesTheCellAvailableAgain()
    {
        EditorHost.Open(". . ");

        EditorHost.Press("Available");
        EditorHost.PressCell(0, 0);
        // The first press with the Available brush marks the cell unavailable. A kind painted on
        // it afterwards must make it available again.
        Assert.False(EditorHost.Saved(0, 0).isAvalable);

        EditorHost.Press("Castle");
        EditorHost.PressCell(0, 0);
        Assert.True(EditorHost.Saved(0, 0).isAvalable);
        Assert.Equal(ItemKind.Castle, EditorHost.Saved(0, 0).startItem);
    }

    [Fact]
    public void TutorialStepsAreAddedWithOneRowPerBoardRowAndTheirTogglesSaved()
    {
        // In tutorial mode two steps are added and one removed, with number and flag presses in
        // between. One step must remain, shaped like the board (2 rows of 3 cells), with its first
        // cell visible both in memory and in the file.
        var editor = EditorHost.Open(". . . / . . . ");
        EditorHost.Press("Tutorial");

        EditorHost.Press("+");
        EditorHost.Press("+");
        EditorHost.Press("2");
        EditorHost.Press("can move");
        EditorHost.Press("-");
        EditorHost.Press("1");
        EditorHost.Press("visible");

        var tutorial = ((LevelConfig)editor.level).tutorial;
        Assert.Single(tutorial);
        Assert.Equal(2, tutorial[0].rows.Count);
        Assert.Equal(3, tutorial[0].rows[1].cells.Count);
        Assert.True(tutorial[0].rows[0].cells[0].isVisible);
        Assert.Contains("\"isVisible\":true", System.IO.File.ReadAllText(EditorHost.File));
    }

    [Fact]
    public void TheRowButtonsRandomizeClearAndResetARow()
    {
        EditorHost.Open("Ro ## / . . ");
        EditorHost.Press("Shift");

        // The first row holds a rock and an unavailable cell. R must give that unavailable cell
        // grass and make it available, and C must clear the rock.
        EditorHost.Press("R");
        Assert.Equal(ItemKind.Grass, EditorHost.Saved(1, 0).startItem);
        Assert.True(EditorHost.Saved(1, 0).isAvalable);
        EditorHost.Press("C");
        Assert.Equal(ItemKind.None, EditorHost.Saved(0, 0).startItem);

        EditorHost.Press("Down");
        Assert.Equal(ItemKind.None, EditorHost.Saved(0, 1).startItem);
    }

    [Fact]
    public void NewMakesANineByNineEmptyLevel()
    {
        var editor = EditorHost.Open(". ");

        // New replaces the one-cell level with a 9 by 9 one, so cell (8,8) is in the saved file,
        // empty.
        EditorHost.Press("New");

        var level = (LevelConfig)editor.level;
        Assert.Equal(9, level.numberOfRows);
        Assert.Equal(9, level.rows.Count);
        Assert.All(level.rows, row => Assert.Equal(9, row.cells.Count));
        Assert.Equal(ItemKind.None, EditorHost.Saved(8, 8).startItem);
    }

    [Fact]
    public void OptionsClampTheSizeAndPlayStartsTheGameOnTheLevel()
    {
        var editor = EditorHost.Open(". . ");
        EditorHost.Press("Options");
        // Typing 12 rows must clamp to 9. After the goal is picked, + adds a target whose X field
        // is set to 1.
        Scene.Step(new FrameInput { typeLabel = "Rows", typeValue = "12" });
        EditorHost.Press("BuildTargetItemsSomewhere");
        EditorHost.Press("+");
        Scene.Step(new FrameInput { typeLabel = "X", typeValue = "1" });
        Assert.Equal(9, ((LevelConfig)editor.level).numberOfRows);
        Assert.Equal(WinCondition.BuildTargetItemsSomewhere, editor.level.WinCondition);
        Assert.Equal(1, editor.level.TargetCandies[0].x);
        Assert.Contains("\"x\":1", System.IO.File.ReadAllText(EditorHost.File));

        Scene.Step(new FrameInput { typeLabel = "Rows", typeValue = "1" });
        // Play leaves The.nextLevel and The.gameKind set, and the test builds and steps the game
        // from them, so the level keeps its 2 columns and runs as an editor game.
        EditorHost.Press("Play");
        Scene.BuildGame(The.nextLevel, The.gameKind);
        Scene.Step();

        Assert.Equal(GameKind.Editor, The.gameKind);
        Assert.Equal(2, The.level.numberOfColumns);
        Assert.True(The.gameLogic.gameStarted);
    }

    [Fact]
    public void ANumberAfterTheTextOrLabelPicksWhichPlusOrFieldOfOptions()
    {
        var editor = EditorHost.Open(". . ");

        // Each command is split into command-line words, and #2 or #3 picks the second or third +
        // button or field of that name. Both '+ #2' presses must add item generators, not targets,
        // with the second given offset 5. '+ #3' must add one move preset, set to Tree.
        foreach (var command in new[] { "press Options", "press + #2", "press + #2", "type Offset #2 5", "press + #3", "type Kind #3 Tree" })
            Program.Run(command.Split(' '));

        var level = (LevelConfig)editor.level;
        Assert.Empty(level.TargetCandies);
        Assert.Equal(new[] { 0, 5 }, level.ItemGenerator.ConvertAll(item => item.Offset));
        Assert.Equal(ItemKind.Tree, Assert.Single(level.movePreset).ItemKind);
        Assert.Contains("\"Offset\":5", System.IO.File.ReadAllText(EditorHost.File));
    }

    [Fact]
    public void ALevelWithMissingRowsIsPaddedWhenTheEditorTakesIt()
    {
        // The level has no rows. Offsets of 1 must pad it to 2+1 = 3 rows of 3+1 = 4 cells, and
        // painting (0,0) must still reach the file.
        var editor = EditorHost.Open(null, "{\"numberOfColumns\":3,\"numberOfRows\":2,\"offsetX\":1,\"offsetY\":1,\"Index\":1,\"WinCondition\":\"Scores\",\"TargetScore\":100}");

        EditorHost.Press("Bush");
        EditorHost.PressCell(0, 0);

        Assert.Equal(ItemKind.Bush, EditorHost.Saved(0, 0).startItem);
        Assert.Equal(3, ((LevelConfig)editor.level).rows.Count);
        Assert.All(((LevelConfig)editor.level).rows, row => Assert.Equal(4, row.cells.Count));
    }
}
