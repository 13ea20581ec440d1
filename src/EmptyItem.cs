/*
 * The placeholder item in an empty cell, which previews and places the queued next item. Selecting
 * it with an item queued plays a sound and, if that item would complete a combo, highlights the
 * combo cells and shows a legend of their kinds; unselecting clears both. Clicking replaces the
 * placeholder with the queued kind and hands the cell to AfterMove.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmptyItem : Item
{
    public override bool Select()
    {
        if (!The.gameLogic.nextItem.HasItem())
            return false;
        var kind = The.gameLogic.nextItem.GetKind();

        // отобразить легенду
        GameSounds.instance.PlaySound(GameSounds.SoundType.PrePlant, 1);

		ComboResult chainResult;
		var combo = The.gameLogic.GetCombo(cell, out chainResult, kind);
        // Below comboSize nothing is previewed, but the selection still succeeds.
        if (combo.Count < The.gameLogic.comboSize)
            return true;
        
        var models = new List<ItemKind>();
        foreach (var neighbourCell in combo)
        {
            if (neighbourCell == cell)
                continue;
            neighbourCell.item.Highlight(cell);
            models.Add(neighbourCell.item.kind);
        }
        // The queued kind stands in for this cell, which was skipped above.
        models.Add(The.gameLogic.nextItem.GetKind());
        The.ui.ShowLegend(models, chainResult.kind, chainResult.super);
        return true;
    }

    public override void Unselect()
    {
        The.ui.HideLegend();
        foreach (var cell in The.gameLogic.cells)
        {
            if (cell.item != null)
                cell.item.Unhighlight();
        }
    }

    public override bool OnClick()
    {
        if (!The.gameLogic.nextItem.HasItem())
            return true;

        var currentKind = The.gameLogic.nextItem.GetKind();

        // Removal cannot be placed on an empty cell, so the click is refused.
        if (currentKind == ItemKind.Removal)
            return false;

        var currentCell = cell;

        ComboResult comboResult;
        // The combo is checked before the placeholder is killed, and scores are flushed only when
        // no combo forms.
        bool isCombo = The.gameLogic.GetCombo(currentCell, out comboResult, The.gameLogic.nextItem.GetKind()).Count >= The.gameLogic.comboSize;

        Kill();
        currentCell.Fill(currentKind, false, CreationSource.User, !isCombo);
        The.gameLogic.AfterMove(currentCell);
        return true;
    }
}
