using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Writes each non-ASCII character as \uXXXX, so saved names stay plain ASCII.
    /// </summary>
    public static string EncodeNonAsciiCharacters(string value)
    {
        var sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c > 127)
                sb.Append("\\u" + ((int)c).ToString("x4"));
            else
                sb.Append(c);
        }
        return sb.ToString();
    }

    public static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})",
            m => ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
    }

    public static void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    /// <summary>
    /// The key is pressed this frame with exactly these modifiers held.
    /// </summary>
    public static bool GetKeyDown(KeyCode key, bool shift = false, bool ctrl = false, bool alt = false)
    {
        return Input.GetKeyDown(key)
            && shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            && ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            && alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
    }
}
