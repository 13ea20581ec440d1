using UnityEngine;

/// <summary>
/// What stands on a cell. ManualStart puts it on its cell and reports the creation to the game;
/// Kill reports the destruction, empties the cell and destroys the object. ClearCell and SetCell
/// move an item without either report.
/// </summary>
public class Item : MonoBehaviour
{
    private static int lastItemId;

    public Cell cell;
    public ItemKind kind;
    public bool super;
    public int ItemId;
    public bool highlighted;

    public virtual void ManualStart(Cell newCell, ItemKind kind, bool super = false, CreationSource source = CreationSource.User, bool flushScores = true)
    {
        this.kind = kind;
        this.super = super;
        name = kind.ToString();
        ItemId = ++lastItemId;
        SetCell(newCell, false);
        The.gameLogic.OnCreateItem(this, source, flushScores);
    }

    /// <summary>
    /// The item keeps its cell after Kill, so the caller can refill it.
    /// </summary>
    public void Kill()
    {
        The.gameLogic.OnDestroyItem(this);
        if (cell.item == this)
            cell.item = null;
        Destroy(gameObject);
    }

    public void ClearCell()
    {
        if (cell.item == this)
            cell.item = null;
        cell = null;
    }

    public void SetCell(Cell cell, bool animate)
    {
        this.cell = cell;
        cell.item = this;
        transform.localPosition = cell.position;
    }

    public Item GetNeighbour(int dx, int dy)
    {
        var neighbour = cell.GetNeighbour(dx, dy);
        return neighbour == null ? null : neighbour.item;
    }

    public bool IsAvailable()
    {
        return cell.IsAvailable();
    }

    public virtual bool Select()
    {
        return false;
    }

    public virtual void Unselect()
    {
    }

    /// <summary>
    /// The second click on a selected item; false keeps it selected.
    /// </summary>
    public virtual bool OnClick()
    {
        return false;
    }

    public virtual void OnNeighbourCombo()
    {
    }

    public virtual bool IsChocolate()
    {
        return false;
    }

    public virtual int GetLives()
    {
        return 1;
    }

    public virtual bool IsBear()
    {
        return false;
    }

    protected virtual SortingLayer GetSortingOrder()
    {
        return SortingLayer.Item;
    }

    public virtual bool Suits(ItemKind kind)
    {
        return this.kind == kind;
    }

    public void Highlight(Cell from)
    {
        highlighted = true;
    }

    public void Unhighlight()
    {
        highlighted = false;
    }

    public void TriggerAnimation(CreationSource source)
    {
        var helper = GetComponent<AnimationHelper>();
        if (helper != null)
            helper.TriggerAnimation(source);
    }

    public bool AddScoreOnCreate()
    {
        return kind >= ItemKind.Grass && kind <= ItemKind.Castle;
    }

    public bool AddScoreOnDestroy()
    {
        return kind.HasDestroySound();
    }

    /// <summary>
    /// Grass is 10 and each step up triples it (Bush 30, Tree 90), doubled when super; other kinds
    /// give 50.
    /// </summary>
    public int GetScore()
    {
        if (!AddScoreOnCreate())
            return 50;
        int score = 10;
        for (var k = ItemKind.Grass; k < kind; k++)
            score *= 3;
        return super ? score * 2 : score;
    }

    /// <summary>
    /// The centre of a combo becomes the combo's result, which counts as built; CheckCombo reports
    /// the merge levels below it.
    /// </summary>
    public void ComboTransform(ComboResult result, float duration)
    {
        var target = cell;
        Kill();
        target.Fill(result.kind, result.super, CreationSource.Combo);
        The.gameLogic.ProcessWinTargetOnCreate(result.kind, target.column, target.row);
    }

    /// <summary>
    /// The other items of a combo fly to its centre and leave their cells empty.
    /// </summary>
    public void ComboFly(Cell target, float duration)
    {
        var from = cell;
        transform.localPosition = target.position;
        Kill();
        from.Fill(ItemKind.None);
    }
}
