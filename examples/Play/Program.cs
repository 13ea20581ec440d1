/*
 * Runs a level from the command line without a screen. It parses the options out of the arguments,
 * loads the level JSON and the progress, builds the game or editor scene through Scene, steps one
 * frame and prints the state. After that, each line of standard input is echoed, run as one
 * command by Run, and followed by a printout. The loop ends at end of input or when the active
 * scene becomes "Map". The editor field is shared by Main, Print and Run: while it is set, Print
 * describes the editor and "click" is not accepted. Once the editor starts play, Main builds the
 * game itself and leaves edit mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// play [LEVEL.json] [--kind None|Campaign|Editor] [--progress FILE] [--cheats] [--admin]
/// edit LEVEL.json [--admin]
/// Then one command a line from standard input; see README.md.
/// </summary>
public static class Program
{
    static EditorGui editor;

    public static int Main(string[] args)
    {
        var words = new List<string>(args);
        // Removes the option name and its value from words, so only the positional mode and file
        // remain. For example, ["play","--kind","Campaign","a.json"] returns "Campaign" and leaves
        // ["play","a.json"]. A name with no word after it returns null and stays in the list.
        string Option(string name)
        {
            int i = words.IndexOf(name);
            if (i < 0 || i + 1 >= words.Count) return null;
            var value = words[i + 1];
            words.RemoveRange(i, 2);
            return value;
        }
        // Removes only the first occurrence and reports whether the flag was there.
        bool Flag(string name) { return words.Remove(name); }

        // With no --kind the kind is None. A name that is not a GameKind member makes Enum.Parse
        // throw.
        var kind = (GameKind)Enum.Parse(typeof(GameKind), Option("--kind") ?? "None");
        var progressFile = Option("--progress");
        GlobalSetup.cheats = Flag("--cheats");
        ServerLevels.admin = Flag("--admin");
        // Options are taken out above first, so the first leftover word is the mode and the second
        // is the file.
        var mode = words.Count > 0 ? words[0] : "play";
        var file = words.Count > 1 ? words[1] : null;
        // && binds tighter than ||, so the usage is printed when the mode is neither play nor
        // edit, or when edit has no file.
        if (mode != "play" && mode != "edit" || mode == "edit" && file == null)
        {
            Console.WriteLine("usage: play [LEVEL.json] [--kind None|Campaign|Editor] [--progress FILE] [--cheats] [--admin] | edit LEVEL.json [--admin]");
            return 2;
        }
        // The dev level ships with the game for developers, who play it with cheats.
        if (file == null)
            GlobalSetup.cheats = true;

        var path = file ?? Path.Combine(AppContext.BaseDirectory, "DevLevel.json");
        // A missing file gives null without being read. LoadLevel also returns null when the JSON
        // is not a LevelConfig.
        var level = File.Exists(path) ? Scene.LoadLevel(File.ReadAllText(path)) : null;
        if (level == null)
        {
            Console.WriteLine("cannot read the level " + file);
            return 1;
        }
        // Progress has to be in place before either scene is built.
        The.progress = progressFile != null ? The.setup.DeserializeProgress(File.ReadAllText(progressFile)) : The.setup.CreateDefaultSave();
        if (mode == "edit")
            editor = Scene.BuildEditor(level, file);
        else
            Scene.BuildGame(level, kind);
        // One frame is stepped so that the newly built scene has run before its first printout.
        Scene.Step();
        Print();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The echo pairs each command with the printout that follows it.
            Console.WriteLine("> " + line);
            Run(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            var scene = SceneManager.GetActiveScene().name;
            if (scene == "Map")
            {
                Console.WriteLine("the level scene was quit");
                return 0;
            }
            // The editor's Play sets the game kind to Editor. While no GameLogic exists yet, the
            // harness builds the game on The.nextLevel itself and clears editor so that Print
            // describes the game.
            if (mode == "edit" && The.gameKind == GameKind.Editor && The.gameLogic == null)
            {
                mode = "play";
                editor = null;
                Scene.BuildGame(The.nextLevel, GameKind.Editor);
                Scene.Step();
            }
            Print();
        }
        return 0;
    }

    static void Print()
    {
        Console.WriteLine(editor != null ? Scene.DescribeEditor(editor) : Scene.Describe());
    }

    /// <summary>
    /// Each case returns. A command whose guard fails (wrong word count, unparsable number, "click"
    /// in the editor) falls through to "unknown command".
    /// </summary>
    internal static void Run(string[] c)
    {
        if (c.Length == 0)
            return;
        int a, b, n;
        float seconds;
        KeyCode key;
        switch (c[0])
        {
            case "click" when c.Length == 3 && int.TryParse(c[1], out a) && int.TryParse(c[2], out b) && editor == null:
                Scene.Click(a, b);
                return;
            case "send" when c.Length == 3:
                var target = GameObject.Find(c[1]);
                if (target == null)
                    Console.WriteLine("no object " + c[1]);
                else
                    target.SendMessage(c[2]);
                // A frame is stepped even when no object has that name.
                Scene.Step();
                return;
            // Modifier words can appear anywhere after the key. For example, "key Z ctrl" sends Z
            // and LeftControl in the same frame.
            case "key" when c.Length >= 2 && Enum.TryParse(c[1], out key):
                var input = new FrameInput { keys = { key } };
                if (c.Contains("shift")) input.keys.Add(KeyCode.LeftShift);
                if (c.Contains("ctrl")) input.keys.Add(KeyCode.LeftControl);
                if (c.Contains("alt")) input.keys.Add(KeyCode.LeftAlt);
                Scene.Step(input);
                return;
            // The invariant culture makes "0.5" parse the same way in every locale.
            case "wait" when c.Length == 2 && float.TryParse(c[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds):
                Scene.Wait(seconds);
                return;
            case "press" when c.Length >= 2:
                Scene.Step(new FrameInput { press = Named(c.Skip(1), out n), index = n });
                return;
            case "at" when c.Length == 3 && int.TryParse(c[1], out a) && int.TryParse(c[2], out b):
                Scene.Step(new FrameInput { at = new Vector2(a, b) });
                return;
            case "type" when c.Length >= 3:
                // The last word is the value and the words between are the label. "type Level name
                // #2 abc" gives label "Level name", index 2 and value "abc".
                Scene.Step(new FrameInput { typeLabel = Named(c.Skip(1).Take(c.Length - 2), out n), index = n, typeValue = c[c.Length - 1] });
                return;
        }
        Console.WriteLine("unknown command: " + string.Join(" ", c));
    }

    /// <summary>The words joined; a last word "#N" is not part of them but picks the N-th control (else 1).</summary>
    static string Named(IEnumerable<string> words, out int index)
    {
        // Callers always pass at least one word, so list[Count - 1] exists.
        var list = words.ToList();
        var last = list[list.Count - 1];
        // A lone word is never treated as an index: ["#2"] gives name "#2" and index 1, while
        // ["Buy","#2"] gives "Buy" and 2.
        if (list.Count > 1 && last.StartsWith("#") && int.TryParse(last.Substring(1), out index))
            list.RemoveAt(list.Count - 1);
        else
            index = 1;
        return string.Join(" ", list);
    }
}
