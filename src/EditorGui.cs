/*
 * Draws the level editor with immediate-mode GUI on each OnGUI call and saves the level to
 * levelFile after every change. Subclasses supply the brushes, the allowed modes, the headers and
 * cell editing through the abstract members. This base provides the shared helpers: the palette,
 * the board shift, a texture cache, number and kind fields, list editors and row fills.
 * brushKinds, brushColors, brushCandies and brushNames are parallel lists: AddBrush appends one
 * entry to each, and DrawPalette reads all four at the same index. Play saves and then hands the
 * level to the game as The.nextLevel before starting the level scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The level editor's frame, drawn each OnGUI: New, Save and Play, the mode toolbar, then the
/// options of the level or its cells in the current mode. Every change is saved to levelFile.
/// </summary>
public abstract class EditorGui : MonoBehaviour
{
    /// <summary>
    /// With a null or empty path, save only logs a warning.
    /// </summary>
    public string levelFile;

    /// <summary>
    /// While this is null, OnGUI draws just the New button.
    /// </summary>
    protected internal LevelConfigAbstract level;
    protected GamePrefabs prefabs;

    protected List<BrushKind> brushKinds;
    protected List<ColorKind> brushColors;
    protected List<ItemKind> brushCandies;
    /// <summary>
    /// Null until the first OnGUI calls FillBrushes, so it also marks whether the brushes are set
    /// up.
    /// </summary>
    protected GUIContent[] brushes;
    private List<string> brushNames = new List<string>();

    protected string[] tutorialNames;
    protected int tutorialStep;
    /// <summary>
    /// Shrinks cells when a fixed-height board would not fit the screen. It is never above 1.
    /// </summary>
    protected float cellScale = 1f;
    protected internal LevelEditorMode currentMode = LevelEditorMode.Palette;
    protected Vector2 scrollPosition;

    protected BrushKind currentBrush = BrushKind.Item;
    protected ItemKind currentBrushCandy = ItemKind.None;
    protected ColorKind currentBrushColor = ColorKind.None;

    /// <summary>
    /// Textures cached by key, so each prefab is turned into a picture only once.
    /// </summary>
    private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    /// <summary>
    /// The editor lays out in a fixed 1024 by 768 space.
    /// </summary>
    private readonly Vector2 screen = new Vector2(1024, 768);
    private const int mainHeaderSize = 60;
    private const int defaultCellSize = 70;

    protected abstract Section currentSection { get; }
    public abstract int MaxNumberOfColumns { get; }

    protected abstract void FillBrushes();
    public abstract List<ItemKind> GetAllowedItemKindsForTarget();
    protected abstract List<LevelEditorMode> GetAllowedEditorModes();
    protected abstract void DrawMainButtons();
    protected abstract int DrawCustomHeader();
    protected abstract void DrawTutorialHeader();
    protected abstract int GetNumberOfColumnsForRow(int row);
    protected abstract void EditCells(Vector2 rectSize, int headerSize);
    protected abstract bool FixedHeight();
    protected abstract void EditOptionCustom();
    protected abstract bool HasColor(ItemKind kind);
    protected abstract void EditOptionsPostCustom();
    public abstract LevelConfigAbstract CreateNewLevel(int rows = 9, int columns = 9);
    public abstract void OnLevelChanged(LevelConfigAbstract newLevel);
    protected abstract void OnPlayCustom(GameLogicAbstract gl);
    protected abstract Texture2D CustomGetTexture2D(GameObject gameObject);

    /// <summary>
    /// Null when the level is not a LevelConfig.
    /// </summary>
    private LevelConfig Board
    {
        get { return level as LevelConfig; }
    }

    void Awake()
    {
        The.editorGui = this;
    }

    void OnGUI()
    {
        if (brushes == null)
        {
            prefabs = GamePrefabs.instance;
            FillBrushes();
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("New"))
        {
            // New replaces the level and writes it out at once.
            OnLevelChanged(CreateNewLevel());
            save();
        }
        if (level == null)
        {
            // Closes the horizontal group opened above before leaving.
            GUILayout.EndHorizontal();
            return;
        }
        if (GUILayout.Button("Save"))
            save();
        if (GUILayout.Button("Play"))
            Play();
        DrawMainButtons();
        GUILayout.EndHorizontal();

        var modes = GetAllowedEditorModes();
        var names = modes.ConvertAll(mode => mode.ToString()).ToArray();
        // A current mode that is not allowed gives IndexOf -1, which is clamped to 0, so the first
        // allowed mode is selected.
        currentMode = modes[GUILayout.Toolbar(Math.Max(0, modes.IndexOf(currentMode)), names)];
        currentSection.numberOfRows = Board.numberOfRows;

        int headerSize = mainHeaderSize + DrawCustomHeader();
        if (FixedHeight())
            cellScale = Math.Min(1f, (screen.y - headerSize) / (Board.numberOfRows * (float)defaultCellSize));
        switch (currentMode)
        {
            case LevelEditorMode.Options:
                EditOptions();
                break;
            case LevelEditorMode.Tutorial:
                DrawTutorialHeader();
                EditCells(screen, headerSize);
                break;
            default:
                EditCells(screen, headerSize);
                break;
        }
    }

    private void EditOptions()
    {
        var conditions = Enum.GetNames(typeof(WinCondition));
        // The toolbar's selected index is used directly as the WinCondition value, and the current
        // value as the index.
        var condition = (WinCondition)GUILayout.Toolbar((int)level.WinCondition, conditions);
        if (condition != level.WinCondition)
        {
            level.WinCondition = condition;
            save();
        }
        IntField("EditorTargetScore", ref level.TargetScore);
        IntField("EditorMoveLimit", ref level.MoveLimit);
        IntField("EditorTimeLimit", ref level.TimeLimit);
        EditOptionCustom();
        EditOptionsPostCustom();
    }

    /// <summary>
    /// Saves the level and starts the game scene on it.
    /// </summary>
    private void Play()
    {
        save();
        // Keeps the level object alive across the scene load that PlayLevel starts.
        DontDestroyOnLoad(level);
        The.nextLevel = level;
        // The next level and the kind are set before PlayLevel so the new scene reads them.
        The.gameKind = GameKind.Editor;
        The.scenesLogic.PlayLevel();
        OnPlayCustom(The.gameLogic);
    }

    /// <summary>
    /// Pads the board to its size, checks the goal, and writes the level's JSON to its file.
    /// </summary>
    protected void save()
    {
        // Check runs even when there is no file to write to.
        Board.Check();
        if (string.IsNullOrEmpty(levelFile))
        {
            Debug.LogWarning("No level file to save to");
            return;
        }
        File.WriteAllText(levelFile, level.Serialize());
    }

    protected void AddBrush(List<GUIContent> items, GameObject prefab, BrushKind brushKind, ItemKind kind, ColorKind color, bool showKind)
    {
        // For ItemKind.Grass with BrushKind.Item, the key is "GrassxItemxBrush".
        items.Add(new GUIContent(GetTexture(() => prefab, kind + "x" + brushKind + "xBrush")));
        brushKinds.Add(brushKind);
        brushColors.Add(color);
        brushCandies.Add(kind);
        brushNames.Add(showKind ? kind.ToString() : brushKind.ToString());
    }

    /// <summary>
    /// The brushes in rows of paletteRows at the right; the pressed one becomes the current brush.
    /// </summary>
    protected void DrawPalette(int cellSize, int paletteWidth, int paletteRows, Vector2 rectSize)
    {
        for (int i = 0; i < brushes.Length; i++)
        {
            // Here paletteRows is the number of buttons across. With 3 across and 70-pixel cells,
            // brush 4 sits one cell right and one row down from the palette's top-left corner.
            var rect = new Rect(rectSize.x - paletteWidth + i % paletteRows * cellSize, mainHeaderSize + i / paletteRows * cellSize, cellSize, cellSize);
            if (GUI.Button(rect, brushNames[i]))
            {
                currentBrush = brushKinds[i];
                currentBrushColor = brushColors[i];
                currentBrushCandy = brushCandies[i];
            }
        }
    }

    /// <summary>
    /// Moves every cell of the board one step; the cells pushed off one side come in on the other.
    /// </summary>
    protected void ShiftButtons(int cellSize)
    {
        var rows = Board.rows;
        int dx = 0, dy = 0;
        if (GUILayout.Button("Left")) dx = -1;
        if (GUILayout.Button("Right")) dx = 1;
        if (GUILayout.Button("Up")) dy = -1;
        if (GUILayout.Button("Down")) dy = 1;
        if (dx == 0 && dy == 0)
            return;
        // The cells are copied first so that writes into rows never read a cell that has already
        // moved.
        var old = new CellConfig[Board.numberOfRows, Board.numberOfColumns];
        for (int y = 0; y < Board.numberOfRows; y++)
            for (int x = 0; x < Board.numberOfColumns; x++)
                old[y, x] = Board.GetCell(x, y);
        for (int y = 0; y < Board.numberOfRows; y++)
            for (int x = 0; x < Board.numberOfColumns; x++)
                rows[y + Board.offsetY].cells[x + Board.offsetX] = old[(y - dy + Board.numberOfRows) % Board.numberOfRows, (x - dx + Board.numberOfColumns) % Board.numberOfColumns];
        save();
    }

    /// <summary>
    /// The prefab's picture from the custom getter, else a blank placeholder; kept by key.
    /// </summary>
    protected Texture GetTexture(Func<GameObject> getPrefab, string key)
    {
        Texture texture;
        if (!textures.TryGetValue(key, out texture))
        {
            texture = CustomGetTexture2D(getPrefab());
            if (texture == null)
                texture = new Texture2D { name = key };
            textures[key] = texture;
        }
        return texture;
    }

    protected bool CheckItem(int x, int y, ItemKind kind)
    {
        // Only the cell's availability decides; the kind is not consulted.
        return Board.GetCell(x, y).isAvalable;
    }

    protected void IntField(string caption, ref int value, Func<int, int> validate = null)
    {
        GUILayout.Label(Localization.Get(caption));
        int parsed;
        // Text that does not parse, such as an emptied field, leaves the value as it is. A valid
        // number goes through validate and saves only if it changed.
        if (!int.TryParse(GUILayout.TextField(value.ToString()), out parsed))
            return;
        if (validate != null)
            parsed = validate(parsed);
        if (parsed != value)
        {
            value = parsed;
            save();
        }
    }

    protected void EditItemKind(ref ItemKind kind)
    {
        GUILayout.Label(Localization.Get("EditorKind"));
        ItemKind parsed;
        // Text that names no ItemKind is ignored. The kind changes and saves only on a valid,
        // different name.
        if (Enum.TryParse(GUILayout.TextField(kind.ToString()), out parsed) && parsed != kind)
        {
            kind = parsed;
            save();
        }
    }

    protected virtual void EditItemCountFields(ItemCount item)
    {
        EditItemKind(ref item.ItemKind);
        IntField("Count", ref item.Count);
    }

    protected virtual void EditItemGeneratorFields(ItemGeneratorConfig item)
    {
        EditItemKind(ref item.ItemKind);
        IntField("Count", ref item.Count);
        IntField("Interval", ref item.Interval);
    }

    protected void EditItemCount(string caption, List<ItemCount> items)
    {
        EditList(caption, items, EditItemCountFields, () => new ItemCount { ItemKind = ItemKind.Grass, Count = 1 });
    }

    protected void EditItemGenerator(string caption, List<ItemGeneratorConfig> items)
    {
        // A new generator starts with Interval 0.
        EditList(caption, items, EditItemGeneratorFields, () => new ItemGeneratorConfig { ItemKind = ItemKind.Grass, Count = 1 });
    }

    /// <summary>
    /// Each entry with its "-" button and fields, then "+" to add one.
    /// </summary>
    private void EditList<T>(string caption, List<T> items, Action<T> editFields, Func<T> create)
    {
        GUILayout.Label(Localization.Get(caption));
        foreach (var item in items)
        {
            if (GUILayout.Button("-"))
            {
                items.Remove(item);
                save();
                // The loop stops right after a removal, because changing the list would break the
                // foreach. The remaining entries are drawn again on the next frame.
                break;
            }
            editFields(item);
        }
        if (GUILayout.Button("+"))
        {
            items.Add(create());
            save();
        }
    }

    /// <summary>
    /// Fills the row with kinds drawn from the first numberOfColours kinds from Grass up.
    /// </summary>
    protected void RandomizeRow(int y, int numberOfColours)
    {
        // The number of kinds is clamped to between 1 and the count of kinds from Grass to Castle.
        // Range's upper bound is exclusive, so 3 colours pick Grass, Grass + 1 or Grass + 2.
        int kinds = Mathf.Clamp(numberOfColours, 1, ItemKind.Castle - ItemKind.Grass + 1);
        for (int x = 0; x < GetNumberOfColumnsForRow(y); x++)
        {
            var cell = Board.GetCell(x, y);
            cell.isAvalable = true;
            cell.startItem = ItemKind.Grass + UnityEngine.Random.Range(0, kinds);
        }
    }

    protected void ClearRow(int y)
    {
        // The row length comes from the subclass. Unlike the field editors, these row helpers do
        // not save.
        for (int x = 0; x < GetNumberOfColumnsForRow(y); x++)
            Board.GetCell(x, y).Clear();
    }

    protected void SetDefaultRow(int y)
    {
        for (int x = 0; x < GetNumberOfColumnsForRow(y); x++)
            Board.GetCell(x, y).SetDefault();
    }
}
