/// <summary>
/// Jelly counts itself in jellyCount. A neighbouring combo turns Jelly2 into Jelly and removes Jelly.
/// </summary>
public class Jelly : NormalItem
{
    public override void ManualStart(Cell newCell, ItemKind kind, bool super = false, CreationSource source = CreationSource.User, bool flushScores = true)
    {
        base.ManualStart(newCell, kind, super, source, flushScores);
        The.gameLogic.jellyCount++;
    }

    public override void OnNeighbourCombo()
    {
        var target = cell;
        var rest = kind == ItemKind.Jelly2 ? ItemKind.Jelly : ItemKind.None;
        Kill();
        The.gameLogic.jellyCount--;
        target.Fill(rest);
    }

    public override bool OnClick()
    {
        if (The.gameLogic.nextItem.HasItem() && The.gameLogic.nextItem.GetKind() == ItemKind.Removal)
            The.gameLogic.jellyCount--;
        return base.OnClick();
    }
}
