/*
 * Converts a row of cell configurations to and from Boomlagoon JSON, handing each element to
 * CellConfig and wrapping the array work in a PintHelper push and pop of "cells".
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class Row
{
    public List<CellConfig> cells;

    public Row()
    {
    }
    public static Row Deserialize(string s) { return DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s)); }
    public static Row DeserializeJson(Boomlagoon.JSON.JsonObject source)
    { 
        if (source == null) 
        { 
            return null; 
        } 

        Row result = new Row(); 

        // The push and pop bracket all per-element parsing, so they must stay paired even when the
        // array is absent.
        PintHelper.PushMemberName("cells"); 
        Boomlagoon.JSON.JSONArray cellsJsonArray = source.GetArray("cells"); 
        // A missing "cells" array leaves cells null rather than an empty list.
        if (cellsJsonArray != null) { 
            result.cells = new List<CellConfig>(); 
            foreach (Boomlagoon.JSON.JSONValue element in cellsJsonArray) { 
                CellConfig cellsItem = CellConfig.DeserializeJson(element.Obj); 
                result.cells.Add(cellsItem); 
           } 
        } 
        PintHelper.PopMemberName(); 

       return result;
    }

    public string Serialize() { return SerializeJson().ToString(); }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject result = new Boomlagoon.JSON.JsonObject();
        // The "_t" type tag is written here but DeserializeJson never reads it.
        result.Add("_t", "Row");

        PintHelper.PushMemberName("cells");
        // Null cells omits the key entirely, which DeserializeJson reads back as null.
        if (cells != null) {
            Boomlagoon.JSON.JSONArray cellsListJson = new Boomlagoon.JSON.JSONArray();
            foreach (CellConfig cellsItem in cells) {
                if (cellsItem != null) {
                    cellsListJson.Add(cellsItem.SerializeJson());
                }
                else {
                    // Null items become null entries, so element positions match the list's
                    // indexes.
                    cellsListJson.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
                }
            }
            result.Add("cells", cellsListJson);
        }
        PintHelper.PopMemberName();

        return result;
    }
}
