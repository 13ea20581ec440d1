/// <summary>
/// A store for one item. Placing on it stores the waiting kind and brings a new one; on an occupied
/// plate the stored and the waiting kinds swap. Removal is not stored, and neither counts as a move.
/// </summary>
public class Plate : Item
{
    public ItemKind storedKind = ItemKind.None;

    public bool Occupied()
    {
        return storedKind != ItemKind.None;
    }

    public override bool Select()
    {
        return The.gameLogic.nextItem.HasItem();
    }

    public override bool OnClick()
    {
        if (!The.gameLogic.nextItem.HasItem())
            return true;
        var waiting = The.gameLogic.nextItem.GetKind();
        if (waiting == ItemKind.Removal)
            return false;

        var stored = storedKind;
        storedKind = waiting;
        GameSounds.instance.PlaySound(GameSounds.SoundType.PlaceOnPlate);
        if (stored != ItemKind.None)
            The.gameLogic.SetNextItem(stored);
        else
            The.gameLogic.SetNextItem();
        return true;
    }
}
