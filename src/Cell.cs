/*
 * Models one board cell: its grid coordinates, world position, level config, current item and the
 * scene objects drawn with it. The constructor spawns a random background prefab, and Fill then
 * either marks the cell unavailable or places its starting item, with chocolate handled on its own
 * path. Items are spawned from prefabs whose ManualStart binds them back to this cell. Tutorial
 * overlays and target markers are created or removed on demand, and combo notices pass to
 * neighbouring cells, each reacting once per combo id.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Cell
{
    internal int column;
    internal int row;
    internal Vector3 position; // едем в эту точку
    internal CellConfig config;
    internal Item item;
    internal bool available = true;
    
    private GameObject tutorialFade;
    private GameObject tutorialHighlight;
    private GameObject targetMarker;
    private int lastComboId;
    private GameObject cellBase;
    public int cachedScore;

    public Cell(int column, int row)
    {
        this.column = column;
        this.row = row;
        config = The.level.GetCell(column, row); // можно получить при создании
        position = GetTargetPosition(column, row);

        var prefab = GamePrefabs.instance.cellPrefabs[Random.Range(0, GamePrefabs.instance.cellPrefabs.Length)];
        // The background is placed one unit further along z than items at this cell.
        The.gameLogic.AddChild(prefab, position + (new Vector3(0, 0, 1)));
    }

    public override string ToString()
    {
        return string.Format("{0}x{1}", column, row);
    }

    public Cell GetNeighbour(int dx, int dy)
    {
        return The.gameLogic.GetCell(column + dx, row + dy);
    }

    public static Vector3 GetTargetPosition(int column, int row)
    {
        // px и py - смещения, на которые нужно сдвинуть камень, чтобы он попал на свое место по прямой.
		float px = column - (The.level.numberOfColumns - 1) * .5f;

		// Centres the board on the origin, with rows growing downward: for 7 columns, column 0
		// gives px = -3; for 5 rows, row 0 gives py = 2 and row 4 gives py = -2.
		float py = -(row - (The.level.numberOfRows - 1) * .5f);
		// z mixes py and px at small scales so cells differ in depth, rows first and columns
		// second; e.g. px = -3 and py = 2 give z = 0.02 - 0.0003 = 0.0197.
		return new Vector3(px, py, py / 100 + px / 10000);
    }

    // первоначальное размешение на карте
    public void Fill(CellConfig cellConfig)
    {
        // Unavailable cells are not counted in emptyCells and get no base and no item.
        if (!cellConfig.isAvalable)
        {
            available = false;
            return;
        }
        

        // Counted for every available cell, whatever its start item.
        The.gameLogic.emptyCells++;
        // Chocolate takes its lives from the config and goes through FillChocolate, after its base
        // is added here; every other kind uses the general Fill, which adds the base itself.
        if (cellConfig.startItem.IsChocolate())
        {
            AddCellBase();
            FillChocolate(cellConfig.startItem, cellConfig.lives, CreationSource.Initial);
        }
        
        else
            Fill(cellConfig.startItem, false, CreationSource.Initial, true);
    }

    // помечает клетку, как ту, в которой может появиться камень
    public void Fill(ItemKind kind, bool super = false, CreationSource source = CreationSource.User, bool flushScores = true)
    {
        // AddCellBase returns early when a base exists, so refilling a cell keeps a single base.
        AddCellBase();
        
        switch (kind)
        {
            // None spawns an EmptyItem placeholder rather than leaving the cell without an item.
            case ItemKind.None:
                AddEmpty();
                break;

            default:
                AddNormal(kind, super, source, flushScores);
                break;
        }
    }

    public bool IsAvailable()
    {
        // During a tutorial step the step's canMove flag for this row and column must also be set;
        // outside tutorials only the available flag counts.
        return available && (!The.gameLogic.tutorialStep.HasValue || The.level.tutorial[The.gameLogic.tutorialStep.Value].rows[row].cells[column].canMove);
    }

    bool IsVisible()
    {
        return !The.gameLogic.tutorialStep.HasValue || The.level.tutorial[The.gameLogic.tutorialStep.Value].rows[row].cells[column].isVisible;
    }

    public void SetupTutorial()
    {
        // Each overlay is spawned or destroyed to match the current tutorial step, so this is
        // called again whenever the step changes.
        var needFade = The.gameLogic.tutorialStep.HasValue && !IsVisible() && GamePrefabs.instance.tutorialFade != null;
        if (needFade && tutorialFade == null)
            tutorialFade = The.gameLogic.AddChild(GamePrefabs.instance.tutorialFade, position);
        else if (!needFade && tutorialFade != null)
            MonoBehaviour.Destroy(tutorialFade);

        var needHighlight = The.gameLogic.tutorialStep.HasValue && IsAvailable() && GamePrefabs.instance.tutorialHighlight != null;
        if (needHighlight && tutorialHighlight == null)
            tutorialHighlight = The.gameLogic.AddChild(GamePrefabs.instance.tutorialHighlight, position);
        else if (!needHighlight && tutorialHighlight != null)
            MonoBehaviour.Destroy(tutorialHighlight);
    }

    public void AddCellBase()
    {
        if (cellBase != null)
            return;
        if (GamePrefabs.instance.CellBase != null)
        {
            cellBase = The.gameLogic.AddChild(GamePrefabs.instance.CellBase, position);
            // Chessboard tint: cells where exactly one of row and column is odd, such as 0x1 or
            // 1x0, are drawn light grey.
            if (The.gameLogic.useChessColor && (row % 2 + column % 2) == 1)
                cellBase.GetComponent<SpriteRenderer>().color = new Color32(235, 235, 235, 255);
        }
    }

    public void AddEmpty()
    {
        var go = The.gameLogic.AddChild(GamePrefabs.instance.emptyPrefab, position);
        go.GetComponent<EmptyItem>().ManualStart(this, ItemKind.None);
    }

    public void FillChocolate(ItemKind kind, int lives, CreationSource source = CreationSource.User)
    {
        var go = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(kind, false), position);
        go.GetComponent<Chocolate>().ManualStart(this, kind, lives, source);
    }

    public void AddNormal(ItemKind kind, bool super, CreationSource source, bool flushScores)
    {
        // The prefab must carry an Item component; its ManualStart binds the new item to this
        // cell.
        var go = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(kind, super), position);
        go.GetComponent<Item>().ManualStart(this, kind, super, source, flushScores);
    }

    public void AddTargetMarker(ItemKind kind, WinCondition winCondition)
    {
        // Destroy goals use the generic target prefab, build goals prefer a ghost of the kind to
        // build and fall back to it; an existing marker is kept as is.
        switch (winCondition)
        {
            case WinCondition.DestroyTargetItemsSomewhere:
                if (targetMarker == null)
                    targetMarker = The.gameLogic.AddChild(GamePrefabs.instance.targetCell, position);
                break;
            case WinCondition.BuildTargetItemsSomewhere:
                if (targetMarker == null)
                {
                    var ghostPrefab = GamePrefabs.instance.GetGhost(kind);
                    if (ghostPrefab == null)
                        ghostPrefab = GamePrefabs.instance.targetCell;
                    targetMarker = The.gameLogic.AddChild(ghostPrefab, position);
                }
                break;
        }
    }

    public void RemoveTargetMarker()
    {
        if (targetMarker != null)
        {
            MonoBehaviour.Destroy(targetMarker.gameObject);
            targetMarker = null;
        }
    }

    public int GetEstimatedScore()
    {
        // The estimate is the row index alone, so cells further down score higher.
        return row;
    }
                                            
    public int GetNeighbourEstimatedScore()
    {
        return 0;
    }

    // завопить чтобы прийти сюда
    public void NotifyNeighbours(int comboId)
    {
        // Cells off the board come back null and are skipped.
        foreach (var neighbour in GameLogic.Neighbours)
        {
            var cell = GetNeighbour(neighbour.x, neighbour.y);
            if (cell != null)
                cell.OnNeighbourCombo(comboId);
        }
    }

    // изменить состояние в ответ на крик
    private void OnNeighbourCombo(int comboId)
    {
        // Ids at or below the last one seen are ignored, so a cell next to several combo cells
        // reacts once per combo; this relies on combo ids increasing.
        if (comboId <= lastComboId)
            return;
        
        lastComboId = comboId;
        if (item != null)
            item.OnNeighbourCombo();
    }

    public void ActivateKiller()
    {
    }
}
