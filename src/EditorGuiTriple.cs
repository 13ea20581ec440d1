/*
 * Edits a LevelConfig in the editor window, where every row has the same width. It supplies the
 * brush palette, allowed target kinds and editor modes, and draws the grid in palette, shift,
 * special or tutorial mode. It also edits options such as size, targets, generator and move
 * preset. OnLevelChanged sets the shared levelConfig field that most other members read, so it has
 * to run before drawing. Each grid click or toggle that changes the level calls save() at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Level editor for rectangular grids; every row has levelConfig.numberOfColumns cells.
/// </summary>
public class EditorGuiTriple : EditorGui
{
    /// <summary>
    /// Returned by currentSection; DrawTutorialHeader reads its row count when sizing a new
    /// tutorial step.
    /// </summary>
    private Section section = new Section();

	protected override Section currentSection
	{
		get
		{
		    return section;
		}
	}

    /// <summary>
    /// Builds the palette by AddBrush calls in order: one item brush per listed kind with no color,
    /// then the availability brush last, and stores the result in brushes.
    /// </summary>
    protected override void FillBrushes()
    {
        List<GUIContent> items = new List<GUIContent>();
        brushKinds = new List<BrushKind>();
        brushColors = new List<ColorKind>();
        brushCandies = new List<ItemKind>();

        var kinds = new List<ItemKind>
        {
            ItemKind.None,
            ItemKind.Grass, 
            ItemKind.Bush, 
            ItemKind.Tree, 
            ItemKind.Hut, 
            ItemKind.House, 
            ItemKind.Mansion, 
            ItemKind.Castle, 
            ItemKind.Bear,
            ItemKind.DiagonalBear,
            ItemKind.Crystal, 
            ItemKind.Plate,
            ItemKind.Rock,
            ItemKind.Chocolate,
            ItemKind.Jelly,
            ItemKind.Jelly2,
        };
        foreach (var kind in kinds)
	    {
            AddBrush(items, prefabs.GetPrefab(kind), BrushKind.Item, kind, ColorKind.None, true);
	    }
        if (ServerLevels.admin)
        {
            var kindsWithColors = new List<ItemKind>();
            foreach (var kind in kindsWithColors)
            {
                foreach (ColorKind colorKind in Enum.GetValues(typeof(ColorKind)))
                {
                    AddBrush(items, prefabs.GetPrefab(kind), BrushKind.Item, kind, colorKind, true);
                }

            }
        }

        AddBrush(items, prefabs.availablePrefab, BrushKind.Available, ItemKind.None, ColorKind.Random, false);
        brushes = items.ToArray();
    }

    /// <summary>
    /// Target items may be any listed kind, including Removal but not Plate or None.
    /// </summary>
    public override List<ItemKind> GetAllowedItemKindsForTarget()
    {
        return new List<ItemKind>
        {
			ItemKind.Grass,
            ItemKind.Bush,
            ItemKind.Tree,
            ItemKind.Hut,
            ItemKind.House, 
            ItemKind.Mansion, 
            ItemKind.Castle,
            ItemKind.Bear,
            ItemKind.DiagonalBear,
            ItemKind.Crystal,
            ItemKind.Rock,
            ItemKind.Removal, 
            ItemKind.Chocolate,
            ItemKind.Jelly,
            ItemKind.Jelly2,
        };
    }

    protected override List<LevelEditorMode> GetAllowedEditorModes()
    {
        var modes = new List<LevelEditorMode>();

        modes.Add(LevelEditorMode.Palette);
        modes.Add(LevelEditorMode.Shift);
        modes.Add(LevelEditorMode.Options);
        
        // Tutorial and Special modes are offered only to admin users.
        if (ServerLevels.admin)
        {
            modes.Add(LevelEditorMode.Tutorial);
            modes.Add(LevelEditorMode.Special);
        }
        
        return modes;
    }

    protected override void DrawMainButtons()
    {
    }

	protected override int DrawCustomHeader()
	{
        return 0;
	}

    /// <summary>
    /// Draws + and - buttons and a one-row selector of tutorial steps labelled 1, 2 and so on,
    /// whose chosen index goes into tutorialStep.
    /// </summary>
    protected override void DrawTutorialHeader()
    {
        // A level without tutorial data gets an empty list so the count checks below work.
        if (levelConfig.tutorial == null)
        {
            levelConfig.tutorial = new List<TutorialStep>();
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+"))
        {
            // A new step gets one TutorialCell per grid cell, with rows from currentSection and
            // columns from GetNumberOfColumnsForRow.
            TutorialStep step = new TutorialStep();
            step.rows = new List<TutorialRow>();
            for (int j = 0; j < currentSection.numberOfRows; j++)
            {
                int numberOfColumnsForRow = GetNumberOfColumnsForRow(j);
                var row = new TutorialRow();
                row.cells = new List<TutorialCell>(numberOfColumnsForRow);
                for (int i = 0; i < numberOfColumnsForRow; i++)
                {
                    row.cells.Add(new TutorialCell());
                }
                step.rows.Add(row);
            }
            levelConfig.tutorial.Add(step);
        }
        if (GUILayout.Button("-"))
        {
            if (levelConfig.tutorial.Count > 0)
            {
                levelConfig.tutorial.RemoveAt(levelConfig.tutorial.Count - 1);
            }
        }
        // Labels are rebuilt only when the step count changed, e.g. three steps give 1, 2 and 3.
        if (this.tutorialNames == null || this.tutorialNames.Length != levelConfig.tutorial.Count)
        {
            this.tutorialNames = new string[levelConfig.tutorial.Count];
            for (int i = 0; i < levelConfig.tutorial.Count; i++)
            {
                tutorialNames[i] = String.Format("{0}", i+1);
            }
        }
        tutorialStep = GUILayout.SelectionGrid(tutorialStep, tutorialNames, tutorialNames.Length);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    protected override void EditItemCountFields(ItemCount item)
    {
        base.EditItemCountFields(item);
        // X and Y are asked for only when the win condition ties targets to a place on the board.
        switch (level.WinCondition)
        {
            case WinCondition.DestroyTargetItemsSomewhere:
            case WinCondition.BuildTargetItemsSomewhere:
                IntField("X", ref item.x);
                IntField("Y", ref item.y);
                break;
            default:
                break;
        }
    }

    protected override void EditItemGeneratorFields(ItemGeneratorConfig item)
    {
        base.EditItemGeneratorFields(item);

        IntField("Offset", ref item.Offset);
        IntField("Limit", ref item.Limit);
    }

    /// <summary>
    /// Every row is levelConfig.numberOfColumns wide, so this and GetNumberOfColumnsForRow return
    /// the same value.
    /// </summary>
    public override int MaxNumberOfColumns
	{
		get
		{
		    return levelConfig.numberOfColumns;
		}
	}

    protected override int GetNumberOfColumnsForRow(int row)
    {
        return levelConfig.numberOfColumns;
    }

    /// <summary>
    /// Draws the grid inside a scroll view and handles clicks by mode; the scroll view it opens is
    /// closed at the end.
    /// </summary>
    protected override void EditCells(Vector2 rectSize, int headerSize)
    {
        // Cells are 70 pixels scaled, e.g. cellScale 0.5 gives 35, and the palette is seven cells
        // wide, 245 pixels at that size.
        int cellSize = Mathf.RoundToInt(70*cellScale);
        
        int paletteRows = 7;
		int paletteWidth = cellSize * paletteRows;

        if (currentMode == LevelEditorMode.Palette)
        {
            DrawPalette(cellSize, paletteWidth, paletteRows, rectSize);

            // With the palette shown, the view narrows by the palette width and scrolls over the
            // grid only.
            scrollPosition = GUI.BeginScrollView(new Rect(
                0, 
                headerSize,
                rectSize.x - paletteWidth,
                rectSize.y - headerSize
            ), scrollPosition, new Rect(
                0,
                0,
                MaxNumberOfColumns * cellSize,
                levelConfig.numberOfRows * cellSize
			));
        }
        else
        {
			// Otherwise the content is wider by one and a half cells, 10 pixels and the palette
			// width, which leaves room for the R, C and ? buttons drawn right of each row in shift
			// mode.
			scrollPosition = GUI.BeginScrollView(new Rect(
				0,
				headerSize,
				rectSize.x,
				rectSize.y - headerSize
			),
												 scrollPosition, new Rect(
					0,
					0,
					(MaxNumberOfColumns + 1.5f) * cellSize + 10 + paletteWidth,
                    levelConfig.numberOfRows * cellSize
			   ));
        }
        if (currentMode == LevelEditorMode.Shift)
        {
            ShiftButtons(cellSize);
        }
        for (int y = 0; y < levelConfig.numberOfRows; y++)
		{
		    var numberOfColumnsForRow = GetNumberOfColumnsForRow(y);
            if (currentMode == LevelEditorMode.Shift)
            {
                RowButtons(MaxNumberOfColumns, cellSize, y);
            }
            for (int x = 0; x < numberOfColumnsForRow; x++)
			{
                var cell = levelConfig.GetCell(x, y);
                
                var left = x*cellSize;
                var top = y*cellSize;

                // The texture lookup key combines the cell's start item and the current mode.
                var texture = GetTexture(()=> prefabs.GetPrefab(cell.startItem), String.Format("{0}x{1}xCandy", cell.startItem, currentMode));

                var originalColor = GUI.backgroundColor;
                // A clear background makes the button drawn over the cell invisible, so only the
                // item texture shows; the color is restored after each cell.
                GUI.backgroundColor = Color.clear;
                var guiRect = new Rect(left, top, cellSize, cellSize);
                // Unavailable cells show no texture.
                if (cell.isAvalable)
                {
                    GUI.Label(guiRect, new GUIContent(texture));
                }
                switch (currentMode)
                {
                    case LevelEditorMode.Palette:
                        if (GUI.Button(new Rect(left, top, cellSize, cellSize), String.Empty))
                        {
                            // Candy brushes paint only where CheckItem accepts the kind at x, y;
                            // other brushes always paint, and the level is saved straight after.
                            if (currentBrush != BrushKind.Candy || CheckItem(x, y, currentBrushCandy))
                            {
                                PaintCell(cell, currentBrush, currentBrushCandy, currentBrushColor);
                                save();
                            }
                        }
                        break;

                    case LevelEditorMode.Special:
                        SpecialEditor(originalColor, left, top, cellSize, cell, x, y);
                        break;

                    case LevelEditorMode.Tutorial:
                        TutorialEditor(originalColor, y, x, cell, left, top, cellSize);
                        break;
                }
                GUI.backgroundColor = originalColor;
            }
		}
		GUI.EndScrollView();
	}

    /// <summary>
    /// GUI.Toggle returns the current state every frame, so save() runs only when the value
    /// actually changed.
    /// </summary>
    private void SpecialEditor(Color originalColor, int left, int top, int cellSize, CellConfig cell, int x, int y)
    {
        GUI.backgroundColor = originalColor;
        var toggleRect = new Rect(left, top, cellSize, 15);
        var isAvailable = GUI.Toggle(toggleRect, cell.isAvalable, Localization.Get("CellToggle"));
        if (cell.isAvalable != isAvailable)
        {
            cell.isAvalable = isAvailable;
            save();
        }
    }

    protected void TutorialEditor(Color originalColor, int y, int x, CellConfig cell, int left, int top, int cellSize)
    {
        GUI.backgroundColor = originalColor;
        // Steps can be sized differently from the grid, e.g. after rows or columns change, so
        // cells outside the step's rows and cells get no toggles.
        if (tutorialStep < levelConfig.tutorial.Count && levelConfig.tutorial[tutorialStep].rows.Count > y && levelConfig.tutorial[tutorialStep].rows[y].cells.Count > x)
        {
            var tutorialCell = levelConfig.tutorial[tutorialStep].rows[y].cells[x];
            // Only available cells get the visible and can move toggles, the second drawn 20
            // pixels below the first.
            if (cell.isAvalable)
            {
                var rect = new Rect(left, top, cellSize, 15);
                var isVisible = GUI.Toggle(rect, tutorialCell.isVisible, "visible");
                if (tutorialCell.isVisible != isVisible)
                {
                    tutorialCell.isVisible = isVisible;
                    save();
                }
                rect = new Rect(left, top + 20, cellSize, 15);
                var canMove = GUI.Toggle(rect, tutorialCell.canMove, "can move");
                if (tutorialCell.canMove != canMove)
                {
                    tutorialCell.canMove = canMove;
                    save();
                }
            }
        }
    }


	internal LevelConfig levelConfig;

    /// <summary>
    /// The availability brush flips isAvalable. Every other brush first makes the cell available,
    /// then clears it or sets its start item. A brush other than Clear or Item only logs an error.
    /// </summary>
    private static void PaintCell(CellConfig cell, BrushKind brush, ItemKind kind, ColorKind color)
    {
        if (brush == BrushKind.Available)
        {
            cell.isAvalable = !cell.isAvalable;
        }
        else
        {
            cell.isAvalable = true;
            switch (brush)
            {
                case BrushKind.Clear:
                    cell.Clear();
                    break;

                case BrushKind.Item:
                    cell.startItem = kind;
                    break;

                default:
                    Debug.LogError("Unknown currentBrush " + brush);
                    break;
            }
        }
    }

    protected override bool FixedHeight()
    {
        return true;
    }

    protected override void EditOptionCustom()
    {
        // Sizes are clamped to 1..9, e.g. typing 12 stores 9 and typing 0 stores 1.
        IntField("EditorNumberOfRows", ref levelConfig.numberOfRows, x => Mathf.Clamp(x, 1, 9));
        IntField("EditorNumberOfColumns", ref levelConfig.numberOfColumns, x => Mathf.Clamp(x, 1, 9));
    }

    /// <summary>
    /// Reports no item kind as taking a color.
    /// </summary>
    protected override bool HasColor(ItemKind kind)
    {
        return false;
    }

    protected override void EditOptionsPostCustom()
    {
        EditItemCount("TargetCandies", levelConfig.TargetCandies);
        EditItemGenerator("ItemGenerator", levelConfig.ItemGenerator);
        EditMovePreset("MovePreset", levelConfig.movePreset);
    }

    /// <summary>
    /// Each entry gets a remove button, a count field and an item kind picker; + appends a new
    /// empty ItemCount.
    /// </summary>
    private void EditMovePreset(string caption, List<ItemCount> items)
    {
        GUILayout.Label(Localization.Get(caption));
        foreach (var candy in items)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("-"))
            {
                // Removing changes the list being enumerated, so the loop ends here. It first
                // closes the horizontal group it opened, keeping begin and end calls paired. The
                // remaining rows draw next frame.
                items.Remove(candy);
                save();
                GUILayout.EndHorizontal();
                break;
            }
            IntField("Count", ref candy.Count);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            EditItemKind( ref candy.ItemKind);
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+"))
        {
            items.Add(new ItemCount());
            save();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

	public override LevelConfigAbstract CreateNewLevel(int rows=9, int columns=9)
	{
		// The new level lives on a fresh GameObject named Level that holds a LevelConfig
		// component.
		var go = new GameObject("Level");
		var result = go.AddComponent<LevelConfig>();

        // Builds the new level's grid as rows lists of columns empty cells, e.g. defaults give 9
        // rows of 9.
        result.numberOfRows = rows;
        result.numberOfColumns = columns;
	    result.rows = new List<Row>();
		for (int y = 0; y < rows; y++)
		{
		    var row = new Row {cells = new List<CellConfig>()};

		    for (int x = 0; x < columns; x++)
			{
				CellConfig cell = new CellConfig();
                row.cells.Add(cell);
			}
            result.rows.Add(row);
		}
		return result;
	}


    public override void OnLevelChanged(LevelConfigAbstract newLevel)
    {
        level = newLevel;
        // levelConfig is null when the level isn't a LevelConfig.
        levelConfig = newLevel as LevelConfig;
        // The board is padded as play pads it before a level starts, so every cell it draws is there.
        if (levelConfig != null)
            levelConfig.Check();
    }

    protected override void OnPlayCustom(GameLogicAbstract gl)
    {
    }

    protected override Texture2D CustomGetTexture2D(GameObject gameObject)
    {
        return null;
    }
    
    /// <summary>
    /// Draws three 32-pixel buttons right of row y at column offsets plus 0.5, 1 and 1.5 cells,
    /// e.g. 9 columns of 70 pixels put them at x 665, 700 and 735. R randomizes the row with the
    /// level's color count, C clears it and ? resets it, and each one saves.
    /// </summary>
    protected void RowButtons(int columnCount, int cellSize, int y)
    {
        if (GUI.Button(new Rect((columnCount + 0.5f) * cellSize, cellSize * (y + 0.25f), 32, 32), "R"))
            {
                RandomizeRow(y, levelConfig.numberOfColours);
                save();
            }
            if (GUI.Button(new Rect((columnCount + 1) * cellSize, cellSize * (y + 0.25f), 32, 32), "C"))
            {
                ClearRow(y);
                save();
            }
            if (GUI.Button(new Rect((columnCount + 1.5f) * cellSize, cellSize * (y + 0.25f), 32, 32), "?"))
            {
                SetDefaultRow(y);
                save();
            }
    }

}
