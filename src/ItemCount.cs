using UnityEngine;

/// <summary>
/// A number of items of one kind: a level's target (at x, y for the Somewhere goals) or a move
/// preset entry.
/// </summary>
[System.Serializable]
public class ItemCount
{
    public ItemKind ItemKind;
    public int Count;
    public int x;
    public int y;

    public void Decrease()
    {
        Count--;
    }

    public bool Empty()
    {
        return Count <= 0;
    }

    /// <summary>
    /// An event counts for this target when it is of the goal's sort (built or destroyed) and of the
    /// target's kind; for the Somewhere goals it must also happen at the target's cell.
    /// </summary>
    public bool Fits(WinCondition winCondition, ItemKind kind, int x, int y, bool destroy)
    {
        if (destroy != winCondition.IsDestroy() || kind != ItemKind)
            return false;
        if (winCondition == WinCondition.BuildTargetItemsSomewhere || winCondition == WinCondition.DestroyTargetItemsSomewhere)
            return x == this.x && y == this.y;
        return true;
    }

    public static ItemCount DeserializeJson(Boomlagoon.JSON.JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var result = new ItemCount();
        result.ItemKind = ItemKind.None;
        try
        {
            string kindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("ItemKind"));
            if (kindStr != string.Empty)
            {
                result.ItemKind = (ItemKind)System.Enum.Parse(typeof(ItemKind), kindStr);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }
        result.Count = (int)source.GetLong("Count");
        result.x = (int)source.GetLong("x");
        result.y = (int)source.GetLong("y");
        return result;
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        var storage = new Boomlagoon.JSON.JsonObject();
        storage.Add("_t", "ItemCount");
        storage.Add("ItemKind", Utils.EncodeNonAsciiCharacters(ItemKind.ToString()));
        if (Count != 0)
        {
            storage.Add("Count", Count);
        }
        if (x != 0)
        {
            storage.Add("x", x);
        }
        if (y != 0)
        {
            storage.Add("y", y);
        }
        return storage;
    }
}
