// Stand-in for NGUI's Localization: reads the game's own strings file, Localization.txt beside the
// program, one "key = value" a line ("\n" in a value is a line break). A key it lacks reads as itself.
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
    static Dictionary<string, string> strings;

    public static string Get(string key)
    {
        if (strings == null) Load();
        string value;
        return strings.TryGetValue(key, out value) ? value : key;
    }

    static void Load()
    {
        strings = new Dictionary<string, string>();
        var path = Path.Combine(AppContext.BaseDirectory, "Localization.txt");
        if (!File.Exists(path)) return;
        foreach (var line in File.ReadAllLines(path))
        {
            int i = line.IndexOf('=');
            if (i > 0 && !line.StartsWith("#")) strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
        }
    }
}
