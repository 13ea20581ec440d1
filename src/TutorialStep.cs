/*
 * Reads a tutorial step from a JSON object and writes it back, as rows of cells that each hold two
 * flags. Reading tolerates a missing or unknown kind by logging it and keeping None, and it
 * tolerates missing rows or cells. Writing emits only flags that are true, so the reader must
 * treat an absent flag as false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tutorial step: the popup to show and, per board row and column, what the player sees and may
/// touch.
/// </summary>
[System.Serializable]
public class TutorialStep
{
    public List<TutorialRow> rows = new List<TutorialRow>();
    public TutorialKind tutorialKind;

    public static TutorialStep DeserializeJson(Boomlagoon.JSON.JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        var result = new TutorialStep();
        result.tutorialKind = TutorialKind.None;
        try
        {
            // SerializeJson escapes the kind with EncodeNonAsciiCharacters, so it is decoded here
            // before Enum.Parse sees it.
            string kindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("tutorialKind"));
            if (kindStr != string.Empty)
            {
                result.tutorialKind = (TutorialKind)System.Enum.Parse(typeof(TutorialKind), kindStr);
            }
        }
        catch (System.Exception e)
        {
            // An unknown name throws inside Enum.Parse and the step keeps None;
            // TutorialScreen.ShowPopup then shows nothing for it.
            Debug.LogError("Enum parse error " + e);
        }
        var rowsArray = source.GetArray("rows");
        if (rowsArray != null)
        {
            foreach (var rowValue in rowsArray)
            {
                var row = new TutorialRow();
                // A row entry that is not an object still adds an empty row, so row positions keep
                // matching the board rows.
                var cellsArray = rowValue.Obj == null ? null : rowValue.Obj.GetArray("cells");
                if (cellsArray != null)
                {
                    foreach (var cellValue in cellsArray)
                    {
                        row.cells.Add(new TutorialCell
                        {
                            isVisible = cellValue.Obj.GetBoolean("isVisible"),
                            canMove = cellValue.Obj.GetBoolean("canMove")
                        });
                    }
                }
                result.rows.Add(row);
            }
        }
        return result;
    }

    /// <summary>
    /// Like the other configs: "_t" tags, the enum always written, false left out.
    /// </summary>
    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        var storage = new Boomlagoon.JSON.JsonObject();
        storage.Add("_t", "TutorialStep");
        var rowsArray = new Boomlagoon.JSON.JSONArray();
        foreach (var row in rows)
        {
            var rowObject = new Boomlagoon.JSON.JsonObject();
            rowObject.Add("_t", "TutorialRow");
            var cellsArray = new Boomlagoon.JSON.JSONArray();
            foreach (var cell in row.cells)
            {
                var cellObject = new Boomlagoon.JSON.JsonObject();
                cellObject.Add("_t", "TutorialCell");
                // A false flag is left out, and reading it back relies on a missing flag reading
                // as false.
                if (cell.isVisible)
                {
                    cellObject.Add("isVisible", true);
                }
                if (cell.canMove)
                {
                    cellObject.Add("canMove", true);
                }
                cellsArray.Add(cellObject);
            }
            rowObject.Add("cells", cellsArray);
            rowsArray.Add(rowObject);
        }
        storage.Add("rows", rowsArray);
        // The kind is always written, None included, and it is escaped to match the decoding in
        // DeserializeJson.
        storage.Add("tutorialKind", Utils.EncodeNonAsciiCharacters(tutorialKind.ToString()));
        return storage;
    }
}
