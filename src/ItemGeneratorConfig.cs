/*
 * Holds one entry of a level's item generator and converts it to and from a Boomlagoon JSON
 * object. DeserializeJson reads what SerializeJson writes, with the kind name passed through the
 * non-ASCII encoding on both sides and the "_t" key tagging the type.
 */
using UnityEngine;

/// <summary>
/// One kind of the level's next-item draw: Count is its weight; it comes only after Offset draws,
/// at least Interval draws apart and at most Limit times (0: no limit).
/// </summary>
[System.Serializable]
public class ItemGeneratorConfig
{
    public ItemKind ItemKind;
    public int Count;
    public int Offset;
    public int Interval;
    public int Limit;

    public static ItemGeneratorConfig DeserializeJson(Boomlagoon.JSON.JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var result = new ItemGeneratorConfig();
        result.ItemKind = ItemKind.None;
        // A kind name that fails to parse is logged and leaves the entry at None, while the
        // numbers below are still read.
        try
        {
            string kindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("ItemKind"));
            // An empty kind string also leaves None without an error.
            if (kindStr != string.Empty)
            {
                result.ItemKind = (ItemKind)System.Enum.Parse(typeof(ItemKind), kindStr);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }
        // SerializeJson leaves out zero values, so any of these keys may be absent from stored
        // data.
        result.Count = (int)source.GetLong("Count");
        result.Offset = (int)source.GetLong("Offset");
        result.Interval = (int)source.GetLong("Interval");
        result.Limit = (int)source.GetLong("Limit");
        return result;
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        var storage = new Boomlagoon.JSON.JsonObject();
        storage.Add("_t", "ItemGeneratorConfig");
        storage.Add("ItemKind", Utils.EncodeNonAsciiCharacters(ItemKind.ToString()));
        if (Count != 0)
        {
            storage.Add("Count", Count);
        }
        if (Offset != 0)
        {
            storage.Add("Offset", Offset);
        }
        if (Interval != 0)
        {
            storage.Add("Interval", Interval);
        }
        if (Limit != 0)
        {
            storage.Add("Limit", Limit);
        }
        return storage;
    }
}
