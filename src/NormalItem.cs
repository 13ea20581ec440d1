/// <summary>
/// An item that the waiting Removal can take off the board. Otherwise selecting it shows its legend.
/// </summary>
public class NormalItem : Item
{
    public override bool Select()
    {
        if (The.gameLogic.nextItem.HasItem() && The.gameLogic.nextItem.GetKind() == ItemKind.Removal)
            return true;
        The.ui.ShowLegend(kind);
        return false;
    }

    public override void Unselect()
    {
        The.ui.HideLegend();
    }

    /// <summary>
    /// With Removal waiting the item is removed, the Removal is used up and the move counts.
    /// </summary>
    public override bool OnClick()
    {
        if (!The.gameLogic.nextItem.HasItem() || The.gameLogic.nextItem.GetKind() != ItemKind.Removal)
            return false;
        var target = cell;
        Kill();
        target.Fill(ItemKind.None);
        The.gameLogic.nextItem.Clear();
        The.gameLogic.AfterMove(target);
        return true;
    }
}
