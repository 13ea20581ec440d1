/*
 * Test harness: it turns a compact board text into level JSON, resets the static scene and the
 * player save, starts a game and steps one frame. It also gives lookups of popups and cells and a
 * move helper. Every Unity log line is gathered in Log, and lines other than plain logs are
 * prefixed with their type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts levels in the example host's scene. A board is written as rows split by '/', cells by
/// spaces, in the host's tokens ("." empty, "##" unavailable, "Gr", "Ro", "Oz3" an ooze of 3 lives).
/// </summary>
static class Host
{
    public static readonly List<string> Log = new List<string>();

    static Host()
    {
        // The handler is registered once for the whole run, and Start clears the list for each
        // test.
        Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text);
    }

    public static string Level(string board, string extra = "\"WinCondition\":\"Scores\",\"TargetScore\":1000000,\"MoveLimit\":20")
    {
        // For example, "Gr . / Ro ## " becomes rows [Gr, .] and [Ro, ##] once the trailing space
        // is trimmed. The column count, 2 here, is read from the first row only.
        var rows = board.Split('/').Select(r => r.Trim().Split(' ')).ToList();
        var cells = rows.Select(r => "{\"cells\":[" + string.Join(",", r.Select(Cell)) + "]}");
        return "{\"numberOfColumns\":" + rows[0].Length + ",\"numberOfRows\":" + rows.Count + ",\"rows\":[" + string.Join(",", cells) + "],\"Index\":1," + extra + "}";
    }

    static string Cell(string token)
    {
        if (token == "##")
            return "{\"startItem\":\"None\"}";
        // The kind is the one whose two-letter token matches the start of the text, and a text
        // that matches none makes First throw.
        var kind = token == "." ? ItemKind.None : System.Enum.GetValues(typeof(ItemKind)).Cast<ItemKind>().First(k => Scene.Token(k) == token.Substring(0, 2));
        // The text after two letters is the lives count, so Oz3 gives 3 and Gr gives 1.
        var lives = token.Length > 2 ? token.Substring(2) : "1";
        return "{\"isAvalable\":true,\"startItem\":\"" + kind + "\",\"lives\":" + lives + "}";
    }

    public static GameLogic Start(string json, GameKind kind = GameKind.None, bool cheats = true, bool newPlayer = true)
    {
        Scene.Clear();
        Log.Clear();
        GlobalSetup.cheats = cheats;
        ServerLevels.admin = false;
        // Keeping the save lets a test restart with earlier progress, such as failures.
        if (newPlayer)
            The.progress = The.setup.CreateDefaultSave();
        Scene.BuildGame(Scene.LoadLevel(json), kind);
        Scene.Step();
        return The.gameLogic;
    }

    public static Progress Progress
    {
        get { return (Progress)The.progress; }
    }

    public static T Popup<T>() where T : IngamePopup
    {
        var popups = Object.FindObjectsOfType<T>();
        return popups.Length > 0 ? popups[0] : null;
    }

    public static ItemKind At(int column, int row)
    {
        return The.gameLogic.GetCell(column, row).item.kind;
    }

    /// <summary>Places the waiting item, as forced, with the two clicks of a move.</summary>
    public static void Place(int column, int row, ItemKind? kind = null)
    {
        if (kind != null)
            The.gameLogic.SetNextItem(kind);
        Scene.Click(column, row);
        Scene.Click(column, row);
    }
}
