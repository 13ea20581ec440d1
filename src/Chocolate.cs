/*
 * Chocolate blocks on the board. A neighbouring combo turns one into an empty cell, while a click
 * removes it only when the next item is Removal. Starting one registers its kind and raises
 * chocolateCount, and each removal reports the kill and lowers the count.
 */
using UnityEngine;
public class Chocolate : NormalItem
{
    public override void OnNeighbourCombo()
    {
        // The cell is held in a local across Kill, then refilled with an empty item.
        var cell = this.cell;
        Kill();
        cell.Fill(ItemKind.None);

        The.gameLogic.OnChocolateKilled(kind);
        The.gameLogic.chocolateCount--;
    }

    public override bool OnClick()
    {
        // For any next item other than Removal the click is accepted but the chocolate stays.
        if (The.gameLogic.nextItem.GetKind() != ItemKind.Removal)
            return true;

        The.gameLogic.OnChocolateKilled(kind);
        The.gameLogic.chocolateCount--;
        return base.OnClick();
    }

    public virtual void ManualStart(Cell newCell, ItemKind kind, int lives, CreationSource source = CreationSource.User)
    {
        ManualStart(newCell, kind, false, source);
        The.gameLogic.chocolateCount++;
    }
    public override void ManualStart(Cell newCell, ItemKind kind, bool super = false, CreationSource source = CreationSource.User, bool flushScores = true)
    {
        base.ManualStart(newCell, kind, super, source, true);
        The.gameLogic.RegisterChocolate(this.kind);
    }

    public override bool IsChocolate()
    {
        return true;
    }
    
    public virtual int GetCloneLives()
    {
        return 1;
    }
    
    public virtual bool CanExpand()
    {
        return true;
    }
}
